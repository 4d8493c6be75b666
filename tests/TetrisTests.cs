/*
 * Tests the Tetris mode a level can switch into. InTetrisMode plays level 1, presses T twice to
 * fill the power to 1, then LeftShift starts the mode, marked by the Tetrum sound. Playing returns
 * the single enabled TetrisControl, the form taking the keys; forms move a whole unit per key on a
 * grid of 7 × 13 cells, which tests fill directly through AddOneToGrid.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TetrisTests
{
    static TetrisControl Playing() => Session.All<TetrisControl>().Single(t => t.enabled);

    static Session InTetrisMode(float after)
    {
        var s = Session.AtLevel(1, 1);
        s.Do($"wait {after}", "press T", "press T");
        Assert.Contains("power 1", s.Show());
        Assert.Contains("[audio] Tetrum", s.Do("press LeftShift", "wait 0.2"));
        return s;
    }

    [Fact]
    public void FullPowerAndShiftStartTetrisMode()
    {
        using var s = InTetrisMode(6.2f);
        string screen = s.Show();
        Assert.Contains("power 0", screen);
        Assert.Contains("profile Tetris", screen);
        // Starting the mode uses up the power, stops spawning, takes control from every form and
        // clears cubes left of x 8; the first form appears at (3, 10).
        Assert.False(Spawn.instance.enabled);
        Assert.DoesNotContain(Session.All<Control>(), c => c.enabled);
        Assert.Equal(7 * 13, Session.All<TetrisGrid>().Length);
        Assert.DoesNotContain(Session.All<CubeCollisions>(), c => c.transform.position.x < 8);
        Assert.Equal(3, TetrisModeManager.instance.grid.Cast<Transform>().Count(t => t != null));
        Assert.Equal(new Vector3(3, 10, 0), Playing().transform.position);
    }

    [Fact]
    public void TetrisFormsMoveLandFillLinesAndEndTheMode()
    {
        using var s = InTetrisMode(3.2f);
        var form = Playing().transform;
        s.Do("press A");
        Assert.Equal(2f, form.position.x);
        s.Do("press D", "press W");
        Assert.Equal(3f, form.position.x);
        Assert.Equal(90f, form.rotation.zAngle, 1);
        // Three more turns complete the circle, and S moves the form down one unit to y 9.
        s.Do("press W", "press W", "press W", "press S");
        Assert.Equal(9f, form.position.y);

        var under = form.Cast<Transform>().Where(c => Mathf.RoundToInt(c.position.y) == 9).Select(c => Mathf.RoundToInt(c.position.x)).ToList();
        var gridCube = Session.Find<TetrisGrid>().cube;
        // Row 0 is filled in every column the form's lowest row does not cover, so dropping the
        // form completes the line.
        foreach (int x in Enumerable.Range(0, 7).Except(under))
            TetrisModeManager.instance.AddOneToGrid(Object.Instantiate(gridCube, new Vector3(x, 0, 0), Quaternion.identity).transform);
        string landed = s.Do(Enumerable.Repeat("press S", 10).ToArray());
        Assert.Contains("[audio] TetrisPlace", landed);
        Assert.Contains("[audio] line", landed);
        Assert.Contains("text TetrisCombo: 1X", s.Show());
        // Landing clears the line: the combo shows 1X and all 7 row-0 grid entries report Destroy.
        Assert.Equal(7, s.Show().Split('\n').Count(l => l.StartsWith("grid (") && l.Contains(", 0) Destroy")));

        var next = Playing().transform;
        s.Do("press W");
        Assert.Equal(90f, next.rotation.zAngle, 1);
        int score = ScoreSystem.instance.GetScore();
        s.Do("press F", "wait 0.1");
        Assert.Equal(score + 7, ScoreSystem.instance.GetScore());
        // F places the next form for 7 points, and a second Tetrum sound goes with the mode's end.
        Assert.Equal(2, s.Log.Split("[audio] Tetrum").Length - 1);
        s.Do("wait 1");
        Assert.Empty(Session.All<TetrisCube>());
        // A second later no TetrisCube is left, cubes remain above y 8.5 left of x 7 while row 0
        // is empty, and spawning resumes.
        Assert.Contains(Session.All<CubeCollisions>(), c => c.transform.position.y > 8.5f && c.transform.position.x < 7);
        Assert.DoesNotContain(Session.All<CubeCollisions>(), c => Mathf.RoundToInt(c.transform.position.y) == 0);
        Assert.Contains("profile Normal", s.Show());
        Assert.True(Spawn.instance.enabled);
    }

    [Fact]
    public void ABlockedRotationIsUndone()
    {
        using var s = InTetrisMode(3.2f);
        var form = Playing().transform;
        var gridCube = Session.Find<TetrisGrid>().cube;
        // Filling these four cells around the form blocks the turn, so W leaves the angle at 0.
        foreach (var cell in new[] { new Vector3(3, 9, 0), new Vector3(3, 11, 0), new Vector3(2, 11, 0), new Vector3(4, 9, 0) })
            TetrisModeManager.instance.AddOneToGrid(Object.Instantiate(gridCube, cell, Quaternion.identity).transform);
        s.Do("press W");
        Assert.Equal(0f, form.rotation.zAngle, 1);
    }

    [Fact]
    public void FPlacesTheFormAndOneNewFormTakesTheKeys()
    {
        using var s = InTetrisMode(3.2f);
        var placed = Playing();
        s.Do("press S", "press S", "press S", "press F", "wait 0.1");
        // The placed form gives up the keys, a new one appears at (3, 10), and exactly two forms
        // lie left of x 8.
        Assert.False(placed.enabled);
        Assert.Equal(new Vector3(3, 10, 0), Playing().transform.position);
        Assert.Equal(2, Session.All<TetrisControl>().Count(t => t.transform.position.x < 8));
    }

    [Fact]
    public void AGroupWhoseCubesAreAllGoneIsRemoved()
    {
        using var s = Session.AtLevel(2, 1);
        s.Do("wait 3.1");
        var group = Session.All<CubeColorControl>().First(g => g.cubes[0].GetComponent<Control>().enabled);
        foreach (var cube in group.cubes) Object.Destroy(cube);
        s.Do("wait 9.9");
        // The emptied group lasts 9.9 seconds and is gone by 10.1; the null comparisons treat a
        // destroyed object as null.
        Assert.True(group != null);
        s.Do("wait 0.2");
        Assert.True(group == null);
    }
}
