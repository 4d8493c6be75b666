using UnityEngine;

//creating row or column of Gameobjects that are 1u by 1u in size
public class RowGenerator : MonoBehaviour {
    public GameObject element;

    float positionX;

    // Start is called before the first frame update
    private void Start() {
        Vector3 pos = new Vector3(0, 0, 0);
        positionX = pos.x;

        // Position is set before x advances, so boundRow 4 places elements at local x 0, 1, 2 and
        // 3.
        for (int i = 0; i < GameRules.instance.boundRow; i++) {
            var obj = Instantiate(element);
            obj.transform.parent = transform;
            obj.transform.localPosition = pos;
            pos.x = positionX + 1;
            positionX = pos.x;
        }
    }
}
