/*
 * Paints its cube a random colour from ColorList, using only the first colorCount entries (or
 * every entry if the list is shorter), and passes the chosen index to CubeCollisions.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RandomColor : MonoBehaviour
{
    int colorNumber;

    void Start()
    {
        colorNumber = GameRules.instance.colorCount;
        ColorList colorList = new ColorList();

        if(colorNumber > colorList.colors.Count)
        {
            colorNumber = colorList.colors.Count;
        }


        int randomColorsNumber = Random.Range(0, colorNumber);
        Color color = colorList.colors[randomColorsNumber];
        gameObject.GetComponent<MeshRenderer>().material.color = color;
        gameObject.GetComponent<CubeCollisions>().SetColor(randomColorsNumber);
    }
}
