/*
 * Fills a panel of level tiles for the current tournament and starts the chosen level. Configure
 * hands each Frame a circuit name, or an empty name for frames past the list. Each Frame loads the
 * level's picture, reads the saved finishing position, and shows a position badge plus zero to
 * three stars. A click punches the tile, plays a sound and asks the owning TournamentFrame to load
 * the level half a second later. The static cantSelect blocks any other tile in the meantime.
 */
using UnityEngine;
using System;

public class TournamentFrame : MonoBehaviour {
    [Serializable]
    public class Frame {
        public BasicButton buttonFrame;
        public Renderer frame;
        public Renderer position;
        public Renderer star1;
        public Renderer star2;
        public Renderer star3;

        /// <summary>
        /// Static, so it is shared by every Frame in every panel; it is reset only in
        /// loadLevelFrame.
        /// </summary>
        public static bool cantSelect = false;

        Texture image;
        string levelName;
        /// <summary>
        /// Authored scale of the badge, captured once so the 0.75 shrink for low positions does not
        /// compound over repeated Configure calls.
        /// </summary>
        Vector3 positionScale;

        public void Configure(string levelName, Texture outFrame, Texture[] positions) {
            // Releases the previous level picture before a new one is loaded into this reused
            // tile.
            Unload();
            // Vector3.zero means not captured yet; the first call records the authored scale and
            // every call restores it on the next line.
            if (positionScale == Vector3.zero) positionScale = position.transform.localScale;
            position.transform.localScale = positionScale;
            image = Resources.Load("Textures/Levels/" + levelName, typeof(Texture)) as Texture;
            this.levelName = levelName;
            // Same key format TournamentMode reads, e.g. tournament "Cup" and level "L1" give
            // "CupL1P".
            string path = TournamentControl.lastTournament.name + levelName + "P";
            if (PlayerPrefs.HasKey(path)) {
                // Clamp keeps the index inside positions, e.g. a stored 7 with six textures
                // selects index 5.
                int p = Mathf.Clamp(PlayerPrefs.GetInt(path, 5), 0, positions.Length - 1);
                position.material.mainTexture = positions[p];
                position.enabled = true;

                star1.enabled = false;
                star2.enabled = false;
                star3.enabled = false;

                // Position 0 shows three stars, 1 shows two, 2 shows one; 3 to 5 show none and
                // shrink the badge to 75%.
                switch (p) {
                    case 0:
                        star1.enabled = true;
                        star2.enabled = true;
                        star3.enabled = true;
                        break;
                    case 1:
                        star1.enabled = true;
                        star2.enabled = true;
                        break;
                    case 2:
                        star1.enabled = true;
                        break;
                    case 3:
                    case 4:
                    case 5:
                        position.transform.localScale *= 0.75f;
                        break;
                }
            } else {
                position.enabled = false;
                star1.enabled = false;
                star2.enabled = false;
                star3.enabled = false;
            }

            // With no picture found the tile shows outFrame and is blocked with no click handler.
            if (image == null) {
                frame.material.mainTexture = outFrame;
                buttonFrame.onClick = null;
                buttonFrame.block = true;
            } else {
                frame.material.mainTexture = image;
                buttonFrame.onClick = OnClick;
                buttonFrame.block = false;
            }
        }

        void OnClick() {
            if (cantSelect) return;
            cantSelect = true;

            iTween.PunchScale(frame.transform.parent.gameObject, iTween.Hash("x", 1, "y", 1, "islocal", true));
            PlaySound.Play("ButtonGeneric");
            
            // The tile's grandparent must carry the TournamentFrame that loads the level.
            frame.transform.parent.parent.GetComponent<TournamentFrame>().WaitLoadLevel(levelName);
        }

        public void Unload() {
            frame.material.mainTexture = null;
            if (image != null) Resources.UnloadAsset(image);
        }
    }

    public Frame[] frames;

    [HideInInspector]
    public ShowAndHideAnim anim;

    public void SetUp() {
        anim = GetComponent<ShowAndHideAnim>();
        anim.HideImd();
    }

    public void Configure(TournamentMode.CircuitDesc[] circuits, Texture outFrame, Texture[] positions) {
        for (int i = 0; i < frames.Length; i++) {
            frames[i].Configure(i < circuits.Length ? circuits[i].name : string.Empty, outFrame, positions);
        }

        // The panel is shown only after every frame is configured.
        gameObject.SetActive(true);
    }

    string levelToLoad;
    public void WaitLoadLevel(string levelName) {
        levelToLoad = levelName;
        // The string must match loadLevelFrame's name for Invoke to find it.
        Invoke("loadLevelFrame", 0.5f);
    }
    void loadLevelFrame() {
        // Reset here because the static flag would otherwise keep blocking clicks after the load.
        Frame.cantSelect = false;
        GA.API.Design.NewEvent("Torneo:Torneos:" + TournamentControl.lastTournament.name.Replace(" ", "") + ":" + levelToLoad);
        GM.inTournament = true;
        LoadCircuit.levelName = levelToLoad;
        Application.LoadLevel("LoadCircuit");
    }
}
