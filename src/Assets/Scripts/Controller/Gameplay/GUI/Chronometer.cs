/*
 * Writes GM.runningTime as minutes:seconds:tenths on every frame until EndRace disables the
 * component.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class Chronometer : MonoBehaviour
{

    private TextMesh text;

    void Awake()
    {
        text = GetComponent<TextMesh>();
        GM.EndRace += Endrace;
    }

    void OnDestroy()
    {
        GM.EndRace -= Endrace;
    }
    // Update is called once per frame
    void Update()
    {
        float t = GM.runningTime;
        // Example: t = 75.38 gives min 1, seg 15 and tenths 3 (3.8 truncated), so the text reads
        // 01:15:3.
        int min = (int)(t / 60);
        int seg = (int)(t % 60);
        float mm = (t - (int)t);
        text.text = min.ToString("00") + ":" + seg.ToString("00") + ":" + ((int)(mm * 10)).ToString("0");
    }

    void Endrace()
    {
        enabled = false;
    }
}
