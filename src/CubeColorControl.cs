/*
 * Colours a group of cubes and tracks when the group has gone. Start gives each cube a random
 * palette index, with at most two cubes per colour where it can. It applies both the material
 * colour and the index used for matching. Each cube's OnDestroy reports through CallOnDestroy, and
 * the group object is destroyed ten seconds after the count is reached. Other code can free cubes
 * from their joints and switch their Control scripts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class CubeColorControl : MonoBehaviour
{
    public GameObject[] cubes;
    private int[] usedColors;
    List<Color> list;
    int colorNumber;
    int cubesRespond;
    int cubesN;
    // Start is called before the first frame update
    void Start()
    {
        colorNumber = GameRules.instance.colorCount;
        ColorList colorList = new ColorList();

        // The level's colour count is capped at the seven-entry palette so every drawn index is
        // valid.
        if (colorNumber > colorList.colors.Count)
        {
            colorNumber = colorList.colors.Count;
        }
        usedColors = new int[colorNumber];
        cubesN = cubes.Length;
        for (int i = 0; i < cubesN; i++)
        {

            int colorIndex = UnityEngine.Random.Range(0, colorNumber);
            // A colour already on two cubes is replaced by one not yet full; with four colours and
            // index 2 used twice, a third draw of 2 is redirected.
            if (usedColors[colorIndex] >= 2)
            {
                colorIndex = ColorGenerator();
            }
            Color color = colorList.colors[colorIndex];

            cubes[i].GetComponent<MeshRenderer>().material.color = color;
            cubes[i].GetComponent<CubeCollisions>().SetColor(colorIndex);
            usedColors[colorIndex]++;
        }
    }
    

    // Update is called once per frame
    void Update()
    {
        if (cubesRespond == cubesN)
        {
            Destroy(gameObject, 10f);
        }
    }


    public void BreakFreeCubes()
    {
        for (int i = 0; i < cubesN; i++)
        {
            // A destroyed cube is skipped, so the joints of the others are still turned off.
            if (cubes[i] == null)
            {
                continue;
            }
            var joint=cubes[i].gameObject.GetComponent<FixedJoint2D>();
            if (joint != null)
            {
                joint.enabled = false;
            }
        }
    }
    public void TurnOffControlScriptForCubes()
    {
        for (int i = 0; i < cubesN; i++)
        {
            if (cubes[i] != null)
            {
                cubes[i].gameObject.GetComponent<Control>().enabled = false;
              
            }
        }
    }
    public void TurnOnControlScriptForCubes()
    {
        for (int i = 0; i < cubesN; i++)
        {
            if (cubes[i] != null)
            {
                cubes[i].gameObject.GetComponent<Control>().enabled = true;
                cubes[i].GetComponent<TrailRenderer>().enabled = true;
            }
        }
    }
    public void CallOnDestroy()
    {
        cubesRespond++;

    }

    int ColorGenerator()
    {
        bool noColor=true;
        int target = 0;
        List<int> fullColors = new List<int>();
        for (int i = 0; i < usedColors.Length; i++)
        {
            if(usedColors[i]>=2)
            fullColors.Add(i);
        }
        target = UnityEngine.Random.Range(0, usedColors.Length);
        // Redraws until the target equals none of the full colours. Hitting one breaks the scan
        // with noColor true and loops again, while getting through the whole list leaves noColor
        // false. With colours 0 to 3 and only 1 full, a draw of 1 repeats and a draw of 3 is
        // returned.
        while (noColor)
        {
            target = UnityEngine.Random.Range(0, usedColors.Length);
            foreach (int color in fullColors)
            {
                if (color != target)
                {
                    noColor = false;
                }
                else
                {
                    noColor = true;
                }
                if (noColor)
                {
                    break;
                }
            }
        }
        return target;
    }
}
