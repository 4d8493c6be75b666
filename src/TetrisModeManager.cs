using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Runs the falling-block mode. It owns the grid indexed [row y, column x], the list of full lines
/// and the combo display. One instance is expected.
/// </summary>
public class TetrisModeManager : MonoBehaviour {
    public static TetrisModeManager instance;

    public GameObject tetrisSpawn; //instantiate object that will generate requered mode
    public Transform[,] grid; //x by y array
    public List<int> fullLines; //line that can be destroyed
    int bound, height; //right bound and top height

    GameRules gameRules; //stop-start Spawn
    public GameObject gridManager;
    GameObject gridManagerInstance;
    GameObject tetrisSpawnInstance;

    bool running; //tetris mode is live?

    //pp and visual for tetris mode
    public Material destroyMaterial;

    int combo; //tetris modes combo
    public GameObject comboGO;
    TextMeshProUGUI comboText;

    Animator cameraAnim; //ohter visual

    private void Awake() {
        if (instance != null) {
            Debug.LogWarning("More than one TetrisModeManager???");
        }

        instance = this;
    }

    // Start is called before the first frame update
    private void Start() {
        // Sized height by columns, to match grid[y, x] everywhere.
        grid = new Transform[GameRules.instance.boundHeight, GameRules.instance.boundRow];
        fullLines = new List<int>();

        bound = GameRules.instance.boundRow;
        height = GameRules.instance.boundHeight;

        gameRules = FindObjectOfType<GameRules>(); //find general manager called GameRules

        comboText = comboGO.GetComponent<TextMeshProUGUI>();

        cameraAnim = FindObjectOfType<Camera>().GetComponent<Animator>();
    }

    public void StartTetrisMode() {
        // The running flag stops a second start from creating a second spawner and grid.
        if (!running) {
            AudioManager.instance.Play("Tetrum");

            PowerManager.instance.ResetTetrumPower(); //set tetrum power at 0%
            PostProcessingManager.instance.EnableTetrisMode(); //update visual to "special mode" to know player entered mode

            //make sure we stop Gamezone generating in order to not have cubes above out tetris grid
            gameRules.GetComponent<Spawn>().DestroyLatestCubes();
            gameRules.GetComponent<Spawn>().enabled = false;

            tetrisSpawnInstance = Instantiate(tetrisSpawn); //spawn tetrisSpawn gO
            gridManagerInstance = Instantiate(gridManager); //spawn gridManager gO

            // The spawner's Start has not run yet, so this first form comes from its firstForm
            // branch.
            FindObjectOfType<SpawnTetris>().SpawnTetrisForm();

            running = true;
        }
    }

    //player filed power to 100% or all game cubes destroyed by tetrum
    public void EndTetrisMode() {
        AudioManager.instance.Play("Tetrum");

        // GetPoints reads fullLines, so the list must be cleared after it.
        GetPoints(); //get points for destoyed Line

        fullLines.Clear(); //clear array of full lines

        StartCoroutine(EndTetrisModeLate(1)); //destroy mode with delay
    }

    void ComboTextRefresh() {
        if (comboGO.activeSelf == false) {
            comboGO.SetActive(true);
        }

        combo += 1;
        comboText.SetText(combo + "X");

        comboText.GetComponent<Animator>().Play("Combo");
        cameraAnim.Play("ComboCamera");
    }

    void NoComboText() {
        combo = 0;

        comboText.SetText("");
        comboGO.SetActive(false);
    }

    //if line was destroyed - get points
    void GetPoints() {
        //if we have full lines - destroy them
        for (int i = 0; i < height; i++) {
            if (fullLines.Contains(i)) {
                // Passes boundRow to SetScore once per full line. With 10 columns, two full lines
                // pass 10 twice.
                ScoreSystem.instance.SetScore(GameRules.instance.boundRow); //bound(amount of columns) * 1 (one destroyed line)
                for (int j = 0; j < bound; j++) {
                    if (grid[i, j].gameObject != null) {
                        Destroy(grid[i, j].gameObject);
                    }
                }
            }
        }
    }

    // check for line destroy
    public void CheckForLines() {
        //going through height limit
        for (int i = 0; i < height; i++) {
            //if full line && not destroyed yet
            if (CheckLine(i) && !fullLines.Contains(i)) {
                ComboTextRefresh();
                AudioManager.instance.Play("line");

                fullLines.Add(i); //intialize line as full

                for (int j = 0; j < bound; j++) {
                    //set PP
                    grid[i, j].GetComponent<MeshRenderer>().material = destroyMaterial;
                }
            }
        }
    }

    //check for filled line
    bool CheckLine(int row) {
        for (int i = 0; i < bound; i++) {
            if (grid[row, i] == null) {
                return false;
            }
        }

        return true;
    }

    //adding tetris Grid each time spawned
    public void AddOneToGrid(Transform cube) {
        int x = Mathf.RoundToInt(cube.position.x);
        int y = Mathf.RoundToInt(cube.position.y);

        // Overwrites any earlier entry at the same rounded cell.
        grid[y, x] = cube;
    }

    //escaping singularity after tetrum destroyed all possible cubes
    IEnumerator EndTetrisModeLate(float time) {
        yield return new WaitForSeconds(time);

        //back to normal 
        foreach (Transform elem in grid) {
            if (elem != null) {
                elem.GetComponent<TetrisCube>().BackToOriginal();
            }
        }

        //pp update
        PostProcessingManager.instance.BackToNormal();

        //turn Spawn on
        gameRules.GetComponent<Spawn>().enabled = true;

        running = false; //mode disabled

        NoComboText(); //no combo

        Destroy(gridManagerInstance);
        Destroy(tetrisSpawnInstance);

        CleanUp();
    }

    /// <summary>
    /// Destroys every TetrisCube still in the scene, including any that are not in the grid.
    /// </summary>
    void CleanUp() //destroy tetris last spawned cube
    {
        var objects = FindObjectsOfType<TetrisCube>();
        foreach (var obj in objects) {
            Destroy(obj.gameObject);
        }
    }
}
