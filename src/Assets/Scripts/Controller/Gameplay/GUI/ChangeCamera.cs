/*
 * Cycles through the camera objects on each click, leaving only the chosen one active. It also
 * swaps this button's texture to match and passes the new index to GM.SetCamera.
 */
using UnityEngine;

[RequireComponent(typeof(BasicButton))]
public class ChangeCamera : MonoBehaviour
{
    public GameObject[] cameras;
    public Texture[] camerasTextures;
    int index;
    private BasicButton button;

    // Use this for initialization
    void Start()
    {
        button = GetComponent<BasicButton>();
       
        GM.SetCamera(index);
    }
    // Update is called once per frame
    void Update()
    {
        if (button.click)
        {
            index++;
            foreach (GameObject g in cameras)
                g.SetActive(false);

            // Wraps around past the last camera: with 3 cameras, index 2 steps to 3 and is reset
            // to 0.
            if (index >= cameras.Length)
                index = 0;

            cameras[index].SetActive(true);

            this.renderer.material.mainTexture = camerasTextures[index];

            GM.SetCamera(index);
        }
    }
}
