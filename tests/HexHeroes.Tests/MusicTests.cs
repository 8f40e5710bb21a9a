/*
 * Checks the music text formats and both music managers. Phrase text is a name, a loop time, then
 * one comma-separated line each for percussion and addon clips; Song text is a name and a line of
 * phrase indices. The old manager plays a song's phrases on its pool of sources and loads each
 * clip once. The new one keeps a single instance, fades songs in and out, and stops when the music
 * slider is low.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class MusicTests : GameTest
{
	[Fact]
	public void PhrasesAndSongsAreReadFromTheirText()
	{
		Phrase p = new Phrase();
		// Entries are trimmed around commas and CRLF line ends are read; the odd phrase below has
		// 2 percussion and 3 addon entries, which gets logged.
		p.Initialize("calm\r\n2.5\r\ndrum1, x\r\nx,flute1\r\n\r\n");
		Assert.Equal(2.5f, p.loopTime);
		Assert.Equal(new[] { "drum1", "x" }, p.percussion);
		Assert.Equal(new[] { "x", "flute1" }, p.addon1);
		new Phrase().Initialize("odd\n1\na,b\nc,d,e\nf\n\n");
		Assert.Contains("Not matching percussion and Addon1 length in phrase: odd", EngineLoop.log);
		var s = new Song();
		s.Initialize("battle\n0, 1,0\n");
		Assert.Equal(new[] { 0, 1, 0 }, s.phrases);
	}

	static string Playing(AudioSource[] audios)
	{
		string s = "";
		foreach (AudioSource a in audios)
			if (a.isPlaying)
				s += a.clip.name + " ";
		return s;
	}

	[Fact]
	public void OldManagerPlaysThePhrasesOfASongOnFreeSources()
	{
		var go = new GameObject();
		go.SetActive(false);
		MusicManagerOld m = go.AddComponent<MusicManagerOld>();
		m.songsFile = (TextAsset)Resources.Load("MUSIC/songs");
		m.phrasesFile = (TextAsset)Resources.Load("MUSIC/phrases");
		m.audios = new[] { go.AddComponent<AudioSource>(), go.AddComponent<AudioSource>() };
		go.SetActive(true);
		EngineLoop.Frame();
		MusicManagerOld.PlaySong(0); // battle: calm, march, calm
		// Every 2 seconds the next part plays: drum1, then flute1, then drum2 at phraseIndex 1,
		// then drum1 again.
		Assert.Equal("drum1 ", Playing(m.audios));
		EngineLoop.RunFor(2f);
		Assert.Equal("flute1 ", Playing(m.audios));
		EngineLoop.RunFor(2f);
		Assert.Equal(1, m.phraseIndex);
		Assert.Equal("drum2 ", Playing(m.audios));
		EngineLoop.RunFor(2f);
		Assert.Equal("drum1 ", Playing(m.audios));
		Assert.Equal(3, typeof(MusicManagerOld).GetField("clipsNum", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m)); // each clip loaded once

		// A music slider of 0.05 leaves no source playing within 0.4 seconds, and a clip missing
		// from Resources returns null and is logged.
		MUI_data.SetFloat(eSlider.music, 0.05f);
		EngineLoop.RunFor(0.4f);
		Assert.Equal("", Playing(m.audios));
		Assert.Null(m.GetClip("harp"));
		Assert.Contains("Clip Resources/MUSIC/harp  NotFound", EngineLoop.log);
	}

	[Fact]
	public void ManagerStaysFadesInAndOutIntoAnotherSongAndFollowsTheSlider()
	{
		var go = new GameObject();
		go.SetActive(false);
		MusicManager m = go.AddComponent<MusicManager>();
		go.AddComponent<AudioSource>();
		m.songs = new[] { (AudioClip)Resources.Load("MUSIC/song1"), (AudioClip)Resources.Load("MUSIC/song2") };
		m.playTime = 8;
		go.SetActive(true);
		Application.LoadLevel("map_human");
		// A copy of the manager's object made after the scene load is destroyed within a frame,
		// and the first one survives the load.
		GameObject second = (GameObject)Object.Instantiate(go);
		EngineLoop.Frame();
		Assert.True(go);
		Assert.False(second);
		Assert.Equal("song1", go.audio.clip.name);
		EngineLoop.RunFor(1f);
		// With playTime 8, volume is about 0.1 to 0.3 at 1 second, full at 6, falling at 9, and
		// song2 is playing by 16.
		Assert.InRange(go.audio.volume, 0.1f, 0.3f);
		EngineLoop.RunFor(5f);
		Assert.Equal(1f, go.audio.volume, 1);
		EngineLoop.RunFor(3f);
		Assert.InRange(go.audio.volume, 0.7f, 0.99f); // fading out
		EngineLoop.RunFor(7f);
		Assert.Equal("song2", go.audio.clip.name);

		MUI_data.SetFloat(eSlider.music, 0.05f);
		EngineLoop.Frames(3);
		Assert.False(go.audio.isPlaying);
	}
}
