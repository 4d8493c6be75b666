using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves one form on the shared grid with A/D/S/W. Each key applies its move, then undoes it if
/// CheckMove fails.
/// </summary>
public class TetrisControl : MonoBehaviour {
    int bound; //right bound row
    int height; //top bound

    Transform[,] grid;
    List<int> fullLines;

    SpawnTetris spawner;

    // Start is called before the first frame update
    private void Start() {
        spawner = FindObjectOfType<SpawnTetris>(); //finding spawner

        bound = GameRules.instance.boundRow; //getting row and columns
        height = GameRules.instance.boundHeight;

        //getting grid and line list from TetrisMode Manager
        grid = TetrisModeManager.instance.grid;
        fullLines = TetrisModeManager.instance.fullLines;

        // Start runs once the form is enabled at the spawn point. If any of its cubes lands on an
        // occupied cell, the mode ends and this form is removed.
        if (!CheckInstantiation()) {
            TetrisModeManager.instance.EndTetrisMode();
            Destroy(gameObject); //cant spawn new object
        }
    }

    //check if we spawned on another object
    bool CheckInstantiation() {
        foreach (Transform cube in transform) {
            //objects are "1u by 1u size"
            int x = Mathf.RoundToInt(cube.transform.position.x);
            int y = Mathf.RoundToInt(cube.transform.position.y);
            if (grid[y, x] != null) {
                return false;
            }
        }

        return true;
    }

    // Update is called once per frame
    private void Update() {
        Move();

        if (Input.GetKeyDown(KeyCode.F)) //button F ends the move in place
        {
            EndMove();
        }
    }

    void Move() //moving within the grid
    {
        if (Input.GetKeyDown(KeyCode.A)) //left
        {
            // Only the pivot is checked here; CheckMove then validates every child cube.
            if (transform.position.x > 0) {
                transform.position = new Vector3(transform.position.x - 1, transform.position.y, transform.position.z);
            }

            if (!CheckMove()) {
                transform.position = new Vector3(transform.position.x + 1, transform.position.y, transform.position.z);
            }
        }

        if (Input.GetKeyDown(KeyCode.D)) //right
        {
            if (transform.position.x < bound) {
                transform.position = new Vector3(transform.position.x + 1, transform.position.y, transform.position.z);
            }

            if (!CheckMove()) {
                transform.position = new Vector3(transform.position.x - 1, transform.position.y, transform.position.z);
            }
        }

        if (Input.GetKeyDown(KeyCode.S)) //down
        {
            transform.position = new Vector3(transform.position.x,
                                             transform.position.y - 1,
                                             transform.position.z);

            // A blocked down move is what lands the form: it steps back up one unit and is then
            // written to the grid.
            if (!CheckMove()) {
                transform.position = new Vector3(transform.position.x,
                                                 transform.position.y + 1, //previos position
                                                 transform.position.z);

                AudioManager.instance.Play("TetrisPlace"); //we placed the cube play sound
                EndMove();
            }
        }

        if (Input.GetKeyDown(KeyCode.W)) //rotate
        {
            // A rotation of 90 degrees about z, undone by -90 if any cube leaves the bounds or
            // overlaps.
            transform.Rotate(new Vector3(0, 0, 1), 90); //rotate the form
            AudioManager.instance.Play("bam");
            if (!CheckMove()) {
                transform.Rotate(new Vector3(0, 0, 1), -90);
            }
        }
    }

    //add objects to 2dArray, in that case tetris grid
    void AddToGrid() {
        foreach (Transform cube in transform) {
            int x = Mathf.RoundToInt(cube.transform.position.x);
            int y = Mathf.RoundToInt(cube.transform.position.y);

            grid[y, x] = cube;
        }
    }

    //check if form is in grid's field
    bool CheckMove() {
        foreach (Transform cube in transform) {
            int x = Mathf.RoundToInt(cube.transform.position.x);
            int y = Mathf.RoundToInt(cube.transform.position.y);

            // Checks the left, right and floor edges, so a cube outside them fails before the grid
            // lookup.
            if (x < 0 || x >= bound || y < 0) {
                return false;
            }

            if (grid[y, x] != null) //if there is form
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Cells are written before CheckForLines, so this form's cubes count toward full lines.
    /// </summary>
    void EndMove() {
        AddToGrid(); //add cube to tetris cubes

        spawner.SpawnTetrisForm();

        TetrisModeManager.instance.CheckForLines(); //check for line destroy after move end

        // Disabling stops Update, so keys no longer move this placed form.
        enabled = false; //dirty way to disable controll after move
    }
}
