/*
 * Every frame, draws an IMGUI button for each prefab in explosions, with the first half on the
 * left edge and the rest on the right; a click spawns that prefab at (0, 2, 0).
 */
using UnityEngine;

public class demoGUI : MonoBehaviour
{
    public GameObject[] explosions;

    private void OnGUI()
    {
        // With 5 prefabs, Length / 2 is 2, so indices 0–1 go on the left and 2–4 on the right; an
        // odd count puts the extra button on the right.
        for (int i = 0; i < explosions.Length / 2; i++)
        {
            GUI.color = new Color(1f, 0.75f, 0.5f);
            if (GUI.Button(new Rect(10, 10 + i * 30, 100, 20), explosions[i].name))
            {
                Instantiate(explosions[i], new Vector3(0, 2, 0), Quaternion.identity);
            }
        }
        int j = 0;
        for (int i = explosions.Length / 2; i < explosions.Length; i++)
        {
            GUI.color = new Color(1f, 0.75f, 0.5f);
            if (GUI.Button(new Rect(Screen.width - 120, 10 + j * 30, 100, 20), explosions[i].name))
            {
                Instantiate(explosions[i], new Vector3(0, 2, 0), Quaternion.identity);
            }
            j++;
        }
    }
}
