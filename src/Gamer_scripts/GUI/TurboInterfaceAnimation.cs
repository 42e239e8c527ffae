/*
 * When the main car picks up a turbo, spawns an icon at that spot on the interface camera, flies
 * it to dest while tripling its scale, and destroys it after 0.55 s.
 */
using UnityEngine;

public class TurboInterfaceAnimation : MonoBehaviour
{
    public GameObject turbo;
    public Transform dest;
    private Camera cam;

	void Awake()
    {
        // Requires a CoinAnimation on the same object to supply the interface camera.
        cam = GetComponent<CoinAnimation>().interfaceCam;
        GM.GotTurbo += GotTurbo;
	}

    void OnDestroy()
    {
        GM.GotTurbo -= GotTurbo;
    }
	

    void GotTurbo(Car car, Transform tran)
    {
        if (GM.mainCar != car) return;

        // World to screen through the active game camera, then back to world on the interface
        // camera at depth 9.5.
        Vector3 pos = Camera.allCameras[GM.GetCamIndex].WorldToScreenPoint(tran.position);
        pos.z = 9.5f;
        Vector3 wPos = cam.ScreenToWorldPoint(pos);

        GameObject obj = (GameObject)Instantiate(turbo);

        obj.transform.position = wPos;
        iTween.MoveTo(obj, iTween.Hash("position", dest.position - Vector3.back, "time", 0.5f));
        iTween.ScaleTo(obj, iTween.Hash("scale", obj.transform.localScale * 3, "time", 0.5f));
        Destroy(obj, 0.55f);
    }
}
