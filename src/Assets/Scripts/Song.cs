/*
 * Parses a song whose first line is its name and whose second line lists phrase numbers, so "1, 2,
 * 2" gives [1, 2, 2].
 */
using System;
using UnityEngine;

[Serializable]
public class Song {
    public string name;
    public int[] phrases;
    public virtual void Initialize(string text) {
        text = text.Replace("\r", string.Empty);
        var lines = text.Split('\n');
        name = lines[0];
        lines[1] = lines[1].Replace(" ", string.Empty);
        var numbers = lines[1].Split(',');
        phrases = new int[numbers.Length];
        for (var i = 0; i < numbers.Length; i++) {
            phrases[i] = int.Parse(numbers[i]);
        }
    }
}
