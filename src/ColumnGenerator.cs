/*
 * At Start, stacks row prefab instances as children of this object, one per unit of GameRules
 * boundHeight, each one unit higher in local space.
 */
using UnityEngine;

//same as RowGenerator
public class ColumnGenerator : MonoBehaviour {
    public GameObject row;

    float positionY;
    public static GameObject[,] grid;

    // Start is called before the first frame update
    private void Start() {
        GenerateMatrix();
    }

    void GenerateMatrix() {
        Vector3 pos = new Vector3(0, 0, 0);
        positionY = pos.y;

        var firstRow = Instantiate(row);
        firstRow.transform.parent = transform;
        firstRow.transform.localPosition = pos;

        // Starts at 1 since the first row already sits at y 0; boundHeight 3 gives rows at y 0, 1
        // and 2.
        for (int i = 1; i < GameRules.instance.boundHeight; i++) {
            var obj = Instantiate(row);
            pos.y = positionY + 1;
            positionY = pos.y;
            obj.transform.parent = transform;
            obj.transform.localPosition = pos;
        }
    }
}
