/*
 * Runs the scripted tutorial battle as one long coroutine. Awake locks camera zoom, raises the
 * static tutorial flag and starts Idle. Idle reveals units and enemies in stages and moves on only
 * when a polled condition holds: a dialogue has closed, a unit is selected or has moved, the turn
 * has ended, an area is reached, or the enemies are dead. If the player side falls, Idle starts
 * Defeat and stops, and Defeat reloads the level. OnDisable clears the flag, step and zoom lock so
 * later scenes start unlocked.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Idle reads these arrays by fixed index. unit needs at least four entries (0–3), enemy nine
    /// (0–8) and point five (0–4), or Idle throws partway through the tutorial.
    /// </summary>
    public Unit[] unit;
    public Unit[] enemy;
    public Transform[] point;

    /// <summary>
    /// Static, so every reader of Tutorial.tutorial or Tutorial.step sees the same value, and it
    /// lasts until OnDisable resets it.
    /// </summary>
    [System.NonSerialized]
    public static bool tutorial = false;
    [System.NonSerialized]
    public static int step;

    public virtual void Awake ()
    {
        CameraMove.locZoom = true;
        tutorial = true;
        StartCoroutine(Idle());
    }

    public virtual void OnDisable ()
    {
        CameraMove.locZoom = false;
        tutorial = false;
        step = 0;
    }

    public virtual IEnumerator Idle ()
    {
        for (var i = 0; i < point.Length; i++)
            point[i].gameObject.SetActive(false);
        // Hiding happens only after these frame waits, so anything that runs in the first frames
        // still finds every unit and enemy active. The end-turn button is hidden two frames in.
        yield return null;
        yield return null;
        FightManager.instance.endTurnButton.SetActive(false);
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        unit[1].gameObject.SetActive(false);
        unit[2].gameObject.SetActive(false);
        unit[3].gameObject.SetActive(false);
        enemy[0].gameObject.SetActive(false);
        enemy[1].gameObject.SetActive(false);
        enemy[2].gameObject.SetActive(false);
        enemy[3].gameObject.SetActive(false);
        enemy[4].gameObject.SetActive(false);
        enemy[5].gameObject.SetActive(false);
        enemy[6].gameObject.SetActive(false);
        enemy[7].gameObject.SetActive(false);
        enemy[8].gameObject.SetActive(false);
        CameraMove.locZoom = false;
        Message.Hide();
        // Polls every 0.3 s until the mission reaches turn 1.
        while (Mission.turn < 1)
            yield return new WaitForSeconds(0.3f);
        Dialogue.Show("tDT_3");
        while (Dialogue.IsOpen())
            yield return new WaitForSeconds(1);
        CameraMove.LookAt(unit[0].transform.position);
        unit[0].SetParty(eParty.player);
        CameraMove.UpdateBoundaries();
        Message.Show("tMT_3A");
        point[3].gameObject.SetActive(true);
        while (FightManager.selected != unit[0])
            yield return new WaitForSeconds(0.5f);
        point[3].gameObject.SetActive(false);
        // Snapshot of the start position. The loop ends once unit[0] has moved, showing tMT_3A
        // while nothing is selected and tMT_3B while something is.
        var pos = unit[0].pos;
        while (pos == unit[0].pos)
        {
            if (!FightManager.selected)
                Message.Show("tMT_3A");
            else
                Message.Show("tMT_3B");
            yield return new WaitForSeconds(0.5f);
        }
        Message.Hide();
        yield return new WaitForSeconds(1);
        Dialogue.Show("tDT_4");
        while (Dialogue.IsOpen())
            yield return new WaitForSeconds(1);
        Message.Show("tMT_4");
        FightManager.instance.endTurnButton.SetActive(true);
        // step is 1 only while the player is asked to end this turn, and goes back to 0 once
        // Mission.turn changes.
        step = 1;
        FightManager.Unselect();
        var turn = Mission.turn;
        while (turn == Mission.turn)
            yield return new WaitForSeconds(1);
        Message.Hide();
        step = 0;
        enemy[0].gameObject.SetActive(true);
        enemy[0].SetParty(eParty.enemy);
        CameraMove.LookAt(unit[0].transform.position);
        Dialogue.Show("tDT_5");
        while (Dialogue.IsOpen())
            yield return new WaitForSeconds(1);
        // Only unit[0]'s survival is checked here. If it dies before enemy[0], Defeat is started
        // and Idle ends.
        while (enemy[0].IsAlive())
        {
            if (!unit[0].IsAlive())
            {
                StartCoroutine(Defeat());
                yield break;
            }
            Message.Show("tMT_5");
            yield return new WaitForSeconds(1);
        }
        FightManager.Unselect();
        Message.Hide();
        Dialogue.Show("tDT_6");
        unit[1].gameObject.SetActive(true);
        unit[1].SetParty(eParty.player);
        CameraMove.UpdateBoundaries();
        CameraMove.LookAt(unit[1].transform.position);
        while (Dialogue.IsOpen())
            yield return new WaitForSeconds(1);
        Message.Show("tMT_6");
        point[4].gameObject.SetActive(true);
        while (FightManager.selected != unit[1])
            yield return new WaitForSeconds(0.5f);
        point[4].gameObject.SetActive(false);
        point[0].gameObject.SetActive(true);
        // Starts above the threshold so the loop is entered.
        float dist = 100f;
        while (dist > 2)
        {
            Message.Show("tMT_6");
            // Only horizontal distance counts, because y is zeroed. Unit (3, 5, 4) and point (0,
            // 0, 0) give (3, 0, 4), magnitude 5, so the wait goes on until it is 2 or less.
            var dv = unit[1].transform.position - point[0].position;
            dv.y = 0;
            dist = dv.magnitude;
            yield return new WaitForSeconds(0.5f);
        }
        point[0].gameObject.SetActive(false);
        Message.Hide();
        FightManager.Unselect();
        Dialogue.Show("tDT_7");
        unit[2].gameObject.SetActive(true);
        unit[2].SetParty(eParty.player);
        unit[0].NewTurn();
        CameraMove.LookAt(unit[2].transform.position);
        while (Dialogue.IsOpen())
            yield return new WaitForSeconds(1);
        Message.Show("tMT_7");
        point[1].gameObject.SetActive(true);
        point[2].gameObject.SetActive(true);
        dist = 0;
        // dist is reused as a count of unit-point pairs closer than 2 horizontally. s visits only
        // unit[0] and unit[2], since it steps by 2, and p visits point[1] and point[2], so the
        // count runs from 0 to 4. The loop exits once two pairs are close, for example unit[0] at
        // point[1] and unit[2] at point[2].
        while (dist < 1.8f)
        {
            Message.Show("tMT_7");
            dist = 0;
            var s = 0;
            while (s <= 3)
            {
                var p = 1;
                while (p <= 2)
                {
                    var dv = unit[s].transform.position - point[p].position;
                    dv.y = 0;
                    if (!(dv.magnitude >= 2))
                        dist += 1;
                    p++;
                }
                s += 2;
            }
            yield return new WaitForSeconds(0.5f);
        }
        Message.Hide();
        point[1].gameObject.SetActive(false);
        point[2].gameObject.SetActive(false);
        FightManager.Unselect();
        unit[0].NewTurn();
        unit[1].NewTurn();
        unit[2].NewTurn();
        enemy[1].gameObject.SetActive(true);
        enemy[2].gameObject.SetActive(true);
        enemy[1].SetParty(eParty.enemy);
        enemy[2].SetParty(eParty.enemy);
        Dialogue.Show("tDT_8");
        while (Dialogue.IsOpen())
            yield return new WaitForSeconds(1);
        Message.Show("tMT_8");
        // From here defeat is judged by whole-party counts from UnitManager, not by one unit, and
        // both counts are polled every 2 s.
        while (UnitManager.CountUnits(eParty.enemy) > 0)
        {
            if (UnitManager.CountUnits(eParty.player) < 1)
            {
                StartCoroutine(Defeat());
                yield break;
            }
            Message.Show("tMT_8");
            yield return new WaitForSeconds(2);
        }
        Message.Hide();
        FightManager.Unselect();
        unit[0].NewTurn();
        unit[1].NewTurn();
        unit[2].NewTurn();
        enemy[3].gameObject.SetActive(true);
        enemy[4].gameObject.SetActive(true);
        enemy[5].gameObject.SetActive(true);
        enemy[3].SetParty(eParty.enemy);
        enemy[4].SetParty(eParty.enemy);
        enemy[5].SetParty(eParty.enemy);
        Dialogue.Show("tDT_9");
        while (Dialogue.IsOpen())
            yield return new WaitForSeconds(1);
        while (UnitManager.CountUnits(eParty.enemy) > 0)
        {
            if (UnitManager.CountUnits(eParty.player) < 1)
            {
                StartCoroutine(Defeat());
                yield break;
            }
            Message.Show("tMT_9");
            yield return new WaitForSeconds(2);
        }
        enemy[6].gameObject.SetActive(true);
        enemy[7].gameObject.SetActive(true);
        enemy[8].gameObject.SetActive(true);
        enemy[6].SetParty(eParty.enemy);
        enemy[7].SetParty(eParty.enemy);
        enemy[8].SetParty(eParty.enemy);
        // The first three units leave the field and turn neutral, and unit[3] is made the player
        // unit, so the last wave is fought with it.
        unit[0].gameObject.SetActive(false);
        unit[1].gameObject.SetActive(false);
        unit[2].gameObject.SetActive(false);
        unit[0].SetParty(eParty.neutral);
        unit[1].SetParty(eParty.neutral);
        unit[2].SetParty(eParty.neutral);
        unit[3].gameObject.SetActive(true);
        unit[3].SetParty(eParty.player);
        CameraMove.UpdateBoundaries();
        CameraMove.LookAt(unit[3].transform.position);
        Dialogue.Show("tDT_10");
        while (Dialogue.IsOpen())
            yield return new WaitForSeconds(1);
        CameraMove.SavePos();
        while (UnitManager.CountUnits(eParty.enemy) > 0)
        {
            if (UnitManager.CountUnits(eParty.player) < 1)
            {
                StartCoroutine(Defeat());
                yield break;
            }
            Message.Show("tMT_10");
            yield return new WaitForSeconds(2);
        }
        // Reached only when the last wave is cleared. The finished flag is saved to disk before
        // UI_Victory.Defeat shows tEndTutorial.
        Player.SetTutorialFinished(true);
        Player.SaveToDisk();
        UI_Victory.Defeat("tEndTutorial");
    }

    /// <summary>
    /// Started by Idle when the player loses. It waits for the defeat dialogue to close, then loads
    /// the Tutorial level again.
    /// </summary>
    public virtual IEnumerator Defeat ()
    {
        Dialogue.Show("tTutorialDefeat");
        while (Dialogue.IsOpen())
            yield return new WaitForSeconds(1);
        Application.LoadLevel("Tutorial");
    }
}
