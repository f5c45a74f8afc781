/*
 * Drives a pre-battle loadout screen where the player fills eleven ammo slots (five light, four
 * medium, two heavy) from the shared bullet inventory in ClAllBulletes.AllBulletes. Awake attaches
 * callbacks to a SignalR connection object found in the scene, restores the last saved loadout
 * from PlayerPrefs, and hooks each slot button to a picker panel. Clicking a slot stores its index
 * in bulletBoxIndex and builds one prefab button per eligible bullet. Choosing one swaps it into
 * the slot, giving the old bullet's unit back to the inventory and taking one from the new bullet.
 * Start Battle is enabled only when every slot is filled; it copies the slots into
 * SharedInfo.bullets, saves their ids, and then either loads a test scene or waits for the
 * server's join callback to load a battle scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class scriptWeaponSelect : MonoBehaviour
{
    public GameObject scrollablePanel;
    public List<Sprite> BulletTextures;
    public GameObject BulletButtonPrefab;

    public GameObject PanelBulletes;
    public SFXManager sfxManager;
    public DoorCanvaseController doorCanvas;
    /// <summary>
    /// Picker buttons built by CreateButtons. They are destroyed and cleared on each rebuild, so
    /// only the current picker's buttons exist.
    /// </summary>
    List<GameObject> buttons = new List<GameObject>();


    /// <summary>
    /// Slot contents, where null means an empty slot. The combined numbering used for saving and
    /// for SharedInfo.bullets is light 0–4, medium 5–8 and heavy 9–10, which gives the 11 entries
    /// the saved string must have.
    /// </summary>
    private GameBullet[] lightBullets = new GameBullet[5];
    private GameBullet[] mediumBullets = new GameBullet[4];
    private GameBullet[] heavyBullets = new GameBullet[2];
    private Button btnwpnL1;
    private Button btnwpnL2;
    private Button btnwpnL3;
    private Button btnwpnL4;
    private Button btnwpnL5;
    private Button btnwpnM1;
    private Button btnwpnM2;
    private Button btnwpnM3;
    private Button btnwpnM4;
    private Button btnwpnH1;
    private Button btnwpnH2;
    private Button btnClose;
    private Button btnStartBattle;
    /// <summary>
    /// Zero-based slot within the category being edited. btnAddBullet_Click sets it before the
    /// picker opens and btnSelectbullet_Click reads it, so a selection always lands in the slot
    /// clicked last.
    /// </summary>
    private int bulletBoxIndex;
    private SignalRConnectionController signalRConnection;

    public GameObject MainMenuCanvas;
    Animator animator;
    byte callCount;

    void Awake()
    {
        animator = GetComponent<Animator>();
        // Initialised before anything below reads AllBulletes; requestPlayerAmmoComplete later
        // replaces the list contents.
        ClAllBulletes.InitBulletes();
        // If no object named SignalRConnection is active, Find returns null and GetComponent
        // throws. The empty catch swallows this, leaving signalRConnection null, and
        // btnStartBattle_Click reads that null to take the offline test-scene path.
        try
        {
            signalRConnection = GameObject.Find("SignalRConnection").GetComponent<SignalRConnectionController>();
            signalRConnection.joinBattleComplete = joinBattleComplete;
            signalRConnection.DoLogin = DoLogin;
            signalRConnection.requestPlayerAmmoComplete = requestPlayerAmmoComplete;
            // The request is sent after the three callbacks are assigned, so a reply always has a
            // handler to reach.
            signalRConnection.RequestPlayerAmmo();
        }
        catch
        {

        }

        // A missing key gives an empty result, which the Trim check further down skips.
        string lastBullets = PlayerPrefs.GetString("lastbullets");

        btnwpnL1 = GameObject.Find("btnwpnL1").GetComponent<Button>();
        btnwpnL2 = GameObject.Find("btnwpnL2").GetComponent<Button>();
        btnwpnL3 = GameObject.Find("btnwpnL3").GetComponent<Button>();
        btnwpnL4 = GameObject.Find("btnwpnL4").GetComponent<Button>();
        btnwpnL5 = GameObject.Find("btnwpnL5").GetComponent<Button>();
        btnwpnM1 = GameObject.Find("btnwpnM1").GetComponent<Button>();
        btnwpnM2 = GameObject.Find("btnwpnM2").GetComponent<Button>();
        btnwpnM3 = GameObject.Find("btnwpnM3").GetComponent<Button>();
        btnwpnM4 = GameObject.Find("btnwpnM4").GetComponent<Button>();
        btnwpnH1 = GameObject.Find("btnwpnH1").GetComponent<Button>();
        btnwpnH2 = GameObject.Find("btnwpnH2").GetComponent<Button>();
        // btnClose sits under PanelBulletes, and GameObject.Find only returns active objects. The
        // panel is switched on just long enough to find the button, then hidden again.
        PanelBulletes.active = true;
        btnClose = GameObject.Find("btnClose").GetComponent<Button>();
        PanelBulletes.active = false;
        btnStartBattle = GameObject.Find("btnStartBattle").GetComponent<Button>();


        // Each slot button passes its one-based position and its category. btnAddBullet_Click
        // converts the position to a zero-based index.
        btnwpnL1.onClick.AddListener(() =>
        {
            btnAddBullet_Click(1, BulletType.Ligh);
        });
        btnwpnL2.onClick.AddListener(() =>
        {
            btnAddBullet_Click(2, BulletType.Ligh);
        });
        btnwpnL3.onClick.AddListener(() =>
        {
            btnAddBullet_Click(3, BulletType.Ligh);
        });
        btnwpnL4.onClick.AddListener(() =>
        {
            btnAddBullet_Click(4, BulletType.Ligh);
        });
        btnwpnL5.onClick.AddListener(() =>
        {
            btnAddBullet_Click(5, BulletType.Ligh);
        });
        btnwpnM1.onClick.AddListener(() =>
        {
            btnAddBullet_Click(1, BulletType.Medium);
        });
        btnwpnM2.onClick.AddListener(() =>
        {
            btnAddBullet_Click(2, BulletType.Medium);
        });
        btnwpnM3.onClick.AddListener(() =>
        {
            btnAddBullet_Click(3, BulletType.Medium);
        });
        btnwpnM4.onClick.AddListener(() =>
        {
            btnAddBullet_Click(4, BulletType.Medium);
        });
        btnwpnH1.onClick.AddListener(() =>
        {
            btnAddBullet_Click(1, BulletType.Heavy);
        });
        btnwpnH2.onClick.AddListener(() =>
        {
            btnAddBullet_Click(2, BulletType.Heavy);
        });
        btnClose.onClick.AddListener(() =>
        {
            btnClose_Click();
        });
        btnStartBattle.onClick.AddListener(btnStartBattle_Click);

        if (lastBullets.Trim() != "")
        {
            string[] savedIds = lastBullets.Split(' ');
            // Only a string of exactly 11 ids is restored. Any other length leaves all slots empty
            // and does not change Start Battle's interactable state.
            if (savedIds.Length == 11)
            {
                for (int i = 0; i < 11; i++)
                {
                    var id = int.Parse(savedIds[i]);
                    GameBullet b = ClAllBulletes.AllBulletes.Find(x => x.bltID == id);
                    // A saved bullet is placed only if it is enabled and its Count is nonzero, so
                    // infinite stock (-1) passes. For example, a saved id whose Count is now 0
                    // leaves that slot null, and the checks below then disable Start Battle.
                    if (b.Count != 0 && b.Enabled == true)
                    { 
                        // Maps the combined index to a slot. For example, i = 7 selects btnwpnM3
                        // and mediumBullets[7 - 5] = mediumBullets[2].
                        if (i == 0)
                        {
                            // BulletTextures is indexed directly by bullet id, so it needs an
                            // entry at every id that can appear.
                            btnwpnL1.image.sprite = BulletTextures[id];
                            lightBullets[i] = b;
                        }
                        if (i == 1)
                        {
                            btnwpnL2.image.sprite = BulletTextures[id];
                            lightBullets[i] = b;
                        }
                        if (i == 2)
                        {
                            btnwpnL3.image.sprite = BulletTextures[id];
                            lightBullets[i] = b;
                        }
                        if (i == 3)
                        {
                            btnwpnL4.image.sprite = BulletTextures[id];
                            lightBullets[i] = b;
                        }
                        if (i == 4)
                        {
                            btnwpnL5.image.sprite = BulletTextures[id];
                            lightBullets[i] = b;
                        }
                        if (i == 5)
                        {
                            btnwpnM1.image.sprite = BulletTextures[id];
                            mediumBullets[i - 5] = b;
                        }
                        if (i == 6)
                        {
                            btnwpnM2.image.sprite = BulletTextures[id];
                            mediumBullets[i - 5] = b;
                        }
                        if (i == 7)
                        {
                            btnwpnM3.image.sprite = BulletTextures[id];
                            mediumBullets[i - 5] = b;
                        }
                        if (i == 8)
                        {
                            btnwpnM4.image.sprite = BulletTextures[id];
                            mediumBullets[i - 5] = b;
                        }
                        if (i == 9)
                        {
                            btnwpnH1.image.sprite = BulletTextures[id];
                            heavyBullets[i - 9] = b;
                        }
                        if (i == 10)
                        {
                            btnwpnH2.image.sprite = BulletTextures[id];
                            heavyBullets[i - 9] = b;
                        }
                        // Takes one unit from the inventory, as a picker selection does, so counts
                        // shown later are net of the restored loadout. A negative count still
                        // displays as INF in CreateButtons.
                        b.Count--;
                    }
                }

                // Start Battle stays disabled if any of the three arrays still holds a null after
                // the restore.
                bool isAllBultefind = true;
                foreach (var b in lightBullets)
                {
                    if (b == null)
                    {
                        btnStartBattle.interactable = false;
                        isAllBultefind = false;
                    }
                }
                foreach (var b in mediumBullets)
                {
                    if (b == null)
                    {
                        btnStartBattle.interactable = false;
                        isAllBultefind = false;
                    }
                }
                foreach (var b in heavyBullets)
                {
                    if (b == null)
                    {
                        btnStartBattle.interactable = false;
                        isAllBultefind = false;
                    }
                }
                if (isAllBultefind)
                {
                    btnStartBattle.interactable = true;
                }

            }
        }
    }

    /// <summary>
    /// Replaces the inventory with the server's list. A Count of -1 marks the bullet infinite.
    /// Every entry is created enabled and typed Ligh, and every picker filter in CreateButtons
    /// accepts enabled Ligh bullets, so each picker lists all of them.
    /// </summary>
    private void requestPlayerAmmoComplete(C_PlayerAmmo[] playerBulletes, int battleMetalRequire)
    {

        ClAllBulletes.AllBulletes.Clear();
        foreach (C_PlayerAmmo ammo in playerBulletes)
        {
            ClAllBulletes.AllBulletes.Add(new GameBullet() { bltID = ammo.AmmoId, Count = ammo.Count, IsInfinit = ammo.Count == -1, type = BulletType.Ligh, Enabled = true });
        }
    }

    /// <summary>
    /// Leaves for the SignUp scene and destroys the door canvas object.
    /// </summary>
    void DoLogin()
    {
        Application.LoadLevel("SignUp");
        Destroy(doorCanvas.gameObject);

    }
    /// <summary>
    /// Copies the slots into SharedInfo.bullets using the same 0–4 / 5–8 / 9–10 mapping as Awake.
    /// It also builds a space-separated id string, e.g. "2 2 0 1 4 5 5 6 7 9 9", which Awake splits
    /// back into 11 entries on the next visit.
    /// </summary>
    void btnStartBattle_Click()
    {

        string lastBullets = "";
        for (int j = 0; j < SharedInfo.bullets.Length; j++)
        {
            if (j < 5)
            {
                SharedInfo.bullets[j] = lightBullets[j];
            }
            if (j >= 5 && j < 9)
            {
                SharedInfo.bullets[j] = mediumBullets[j - 5];
            }
            if (j >= 9)
            {
                SharedInfo.bullets[j] = heavyBullets[j - 9];
            }
            lastBullets += SharedInfo.bullets[j].bltID.ToString() + " ";
        }

        PlayerPrefs.SetString("lastbullets", lastBullets.Trim());
        // Shows the door canvas and plays an impact sound now and a slam sound 0.7 s later through
        // PlaySFX.
        doorCanvas.gameObject.active = true;
        sfxManager.Play("MetalImpact", SFXType.UI);
        Invoke("PlaySFX", 0.7f);
        // With no connection, battleScene loads after 1 s. With a connection, FindEnemy repeats
        // every second starting at 2 s, and the scene change comes from joinBattleComplete.
        if (signalRConnection == null)
        {
            Invoke("TestLoad", 1f);
        }
        else
        {
            InvokeRepeating("FindEnemy", 2f, 1.0f);
        }
    }
    void PlaySFX()
    {
        sfxManager.PlayInstance("MetalSlam", SFXType.UI);
    }
    void TestLoad()
    {
        Application.LoadLevel("battleScene");
    }
    /// <summary>
    /// Runs once per second after Start Battle is clicked and only increments callCount. Being a
    /// byte, the counter wraps to 0 after 255.
    /// </summary>
    void FindEnemy()
    {

        if (signalRConnection != null)
        {
            callCount++;
        }
    }


    /// <summary>
    /// Stores the players, player count, background and map in SharedInfo.battleData. The team
    /// comes from the player whose Id matches the local PlayerID, compared case-insensitively and
    /// ignoring surrounding whitespace. If none match, team keeps its earlier value. The scene name
    /// adds the background id, so 2 loads "battleSceneBack2".
    /// </summary>
    private void joinBattleComplete(string gmaeID, C_PlayerState[] players,int backgroundId,int mapId,List<C_PlayerAmmo> aiAmmo)
    {
        SharedInfo.battleData.players = players;
        int playerCount = players.Length;
        SharedInfo.battleData.playersCount = playerCount;
        SharedInfo.battleData.BackgroundId = backgroundId;
        SharedInfo.battleData.MapId = mapId;
        foreach( C_PlayerState c in players)
        {
            if(c.Id.ToLower().Trim()== SharedInfo.playerInfo.PlayerID.ToLower().Trim())
            {
                SharedInfo.battleData.team = c.Team;
            }
        }
        Application.LoadLevel("battleSceneBack"+backgroundId);
    }

    void Start()
    {
    }

    /// <summary>
    /// Plays a sound, records the zero-based slot, and opens the picker filtered for that slot's
    /// category.
    /// </summary>
    void btnAddBullet_Click(int index, BulletType bulletType)
    {
        sfxManager.Play("Pause", SFXType.UI);
        bulletBoxIndex = index - 1;
        CreateButtons(bulletType);
    }

    void Disable()
    {
        gameObject.active = false;
    }
    /// <summary>
    /// Escape closes the picker if it is open. Otherwise it returns to the main menu, playing the
    /// fade-out and deactivating this object 0.15 s later through Disable so the animation can run
    /// first.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (PanelBulletes.active)
            {
                PanelBulletes.active = false;
            }
            else
            {
                MainMenuCanvas.active = true;
                animator.Play("StartBattleCanvasFadeOut");
                Invoke("Disable",0.15f);

                doorCanvas.gameObject.active = false;
            }
        }

    }

    /// <summary>
    /// The bullets shown in the picker, in button order. btnSelectbullet_Click indexes it by button
    /// position, and it is rebuilt only in CreateButtons, so it matches the buttons currently on
    /// screen.
    /// </summary>
    List<GameBullet> box = new List<GameBullet>();

    void CreateButtons(BulletType bulletType)
    {
        PanelBulletes.active = true;

        //delete old
        if (buttons.Count > 0)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                Destroy(buttons[i]);
            }
            buttons.Clear();
        }

        int stepx = 164;
        int stepy = 150;
        box.Clear();
        // Heavier slots accept lighter ammo. The light picker lists only Ligh bullets, the medium
        // picker lists Ligh and Medium, and the heavy picker lists every enabled bullet.
        switch (bulletType)
        {
            case BulletType.Ligh:
                foreach (GameBullet b in ClAllBulletes.AllBulletes)
                {
                    if (b.Enabled && b.type == BulletType.Ligh)
                    {
                        box.Add(b);
                    }
                }
                break;
            case BulletType.Medium:
                foreach (GameBullet b in ClAllBulletes.AllBulletes)
                {
                    if (b.Enabled && (b.type == BulletType.Ligh || b.type == BulletType.Medium))
                    {
                        box.Add(b);
                    }
                }
                break;
            case BulletType.Heavy:
                foreach (GameBullet b in ClAllBulletes.AllBulletes)
                {
                    if ( b.Enabled)
                    {
                        box.Add(b);
                    }
                }
                break;



        }
        // Lays buttons out in a grid six wide. The local position is x = (i % 6) * 164 + 75 and y
        // = -(i / 6) * 150, so i = 7 lands at (239, -150). The world position given to Instantiate
        // is replaced once the button is parented and localPosition is set.
        for (int i = 0; i < box.Count; i++)
        {
            //create button
            buttons.Add(Instantiate(BulletButtonPrefab, new Vector3(((i % 6) * stepx) + 188, (i / 6) * -stepy + 550, 0), Quaternion.identity));
            buttons[buttons.Count - 1].name = "slb" + i;
            buttons[buttons.Count - 1].transform.SetParent(scrollablePanel.transform);
            buttons[buttons.Count - 1].transform.localScale = new Vector3(1f, 1f, 1f);
            buttons[buttons.Count - 1].transform.localPosition = new Vector3(((i % 6) * stepx) + 75, (i / 6) * -stepy, 0);
            // Zero or positive counts are shown as a number and negatives as INF. A zero-count
            // button stays visible but cannot be clicked.
            if (box[i].Count >= 0)
                buttons[buttons.Count - 1].GetComponent<ButtonTextController>().text = box[i].Count.ToString();
            else
                buttons[buttons.Count - 1].GetComponent<ButtonTextController>().text = "INF";
            if (box[i].Count == 0)
                buttons[buttons.Count - 1].GetComponent<UnityEngine.UI.Button>().interactable = false;
            // Routing through CreateEvent gives each listener its own copy of i. A lambda written
            // directly in this loop would capture the single shared loop variable.
            CreateEvent(buttons[buttons.Count - 1], i, bulletType);
            Resources.Load("blt2");
            buttons[buttons.Count - 1].GetComponent<UnityEngine.UI.Image>().sprite = BulletTextures[box[i].bltID];

        }

        // Content height is rows × 150, with rows = (count - 1) / 6 + 1. Thirteen buttons give 3
        // rows and a height of 450. With no buttons, integer division gives (−1) / 6 = 0, so the
        // height is 150.
        scrollablePanel.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(1113, (((buttons.Count - 1) / 6) + 1) * stepy);

    }
    void CreateEvent(GameObject gameObject, int i, BulletType bulletType)
    {
        // The listener passes a one-based index, and btnSelectbullet_Click subtracts one before
        // indexing box.
        gameObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            btnSelectbullet_Click(i + 1, bulletType);
        });
    }

    /// <summary>
    /// Swaps the chosen bullet into the slot held in bulletBoxIndex. For example, if the slot holds
    /// id 2 (count 4) and id 5 (count 3) is chosen, id 2 goes back up to 5 and id 5 drops to 2.
    /// Choosing the bullet already in the slot adds one and takes one from the same entry, so its
    /// count is unchanged.
    /// </summary>
    void btnSelectbullet_Click(int index, BulletType bulletType)
    {
        sfxManager.Play("shotgunreload", SFXType.UI);
        PanelBulletes.active = false;
        switch (bulletType)
        {
            case BulletType.Ligh:
                // The previous occupant is looked up in AllBulletes by id and given its unit back
                // before the slot is overwritten.
                if (lightBullets[bulletBoxIndex] != null )
                {
                    ClAllBulletes.AllBulletes.Find(x => x.bltID == lightBullets[bulletBoxIndex].bltID)
                            .Count++;
                } 
                if (bulletBoxIndex == 0)
                {
                    btnwpnL1.GetComponent<UnityEngine.UI.Image>().sprite = BulletTextures[box[index - 1].bltID];
                    
                }
                if (bulletBoxIndex == 1)
                {
                    btnwpnL2.GetComponent<UnityEngine.UI.Image>().sprite = BulletTextures[box[index - 1].bltID];
                }
                if (bulletBoxIndex == 2)
                {
                    btnwpnL3.GetComponent<UnityEngine.UI.Image>().sprite = BulletTextures[box[index - 1].bltID];
                }
                if (bulletBoxIndex == 3)
                {
                    btnwpnL4.GetComponent<UnityEngine.UI.Image>().sprite = BulletTextures[box[index - 1].bltID];
                }
                if (bulletBoxIndex == 4)
                {
                    btnwpnL5.GetComponent<UnityEngine.UI.Image>().sprite = BulletTextures[box[index - 1].bltID];
                }
                lightBullets[bulletBoxIndex] = box[index - 1];
                ClAllBulletes.AllBulletes.Find(x => x.bltID == box[index - 1].bltID)
                            .Count--;
                break;
            case BulletType.Medium:
                if ( mediumBullets[bulletBoxIndex] != null)
                {
                    ClAllBulletes.AllBulletes.Find(x => x.bltID == mediumBullets[bulletBoxIndex].bltID)
                            .Count++;
                }
                if (bulletBoxIndex == 0)
                {
                    btnwpnM1.GetComponent<UnityEngine.UI.Image>().sprite = BulletTextures[box[index - 1].bltID];
                }
                if (bulletBoxIndex == 1)
                {
                    btnwpnM2.GetComponent<UnityEngine.UI.Image>().sprite = BulletTextures[box[index - 1].bltID];
                }
                if (bulletBoxIndex == 2)
                {
                    btnwpnM3.GetComponent<UnityEngine.UI.Image>().sprite = BulletTextures[box[index - 1].bltID];
                }
                if (bulletBoxIndex == 3)
                {
                    btnwpnM4.GetComponent<UnityEngine.UI.Image>().sprite = BulletTextures[box[index - 1].bltID];
                }
                mediumBullets[bulletBoxIndex] = box[index - 1];
                ClAllBulletes.AllBulletes.Find(x => x.bltID == box[index - 1].bltID)
                            .Count--;
                break;
            case BulletType.Heavy:
                if ( heavyBullets[bulletBoxIndex] != null)
                {
                    ClAllBulletes.AllBulletes.Find(x => x.bltID == heavyBullets[bulletBoxIndex].bltID)
                            .Count++;
                }
                if (bulletBoxIndex == 0)
                {
                    btnwpnH1.GetComponent<UnityEngine.UI.Image>().sprite = BulletTextures[box[index - 1].bltID];
                }
                if (bulletBoxIndex == 1)
                {
                    btnwpnH2.GetComponent<UnityEngine.UI.Image>().sprite = BulletTextures[box[index - 1].bltID];
                }
                heavyBullets[bulletBoxIndex] = box[index - 1];
                ClAllBulletes.AllBulletes.Find(x => x.bltID == box[index - 1].bltID)
                            .Count--;
                break;
        }
        // Returns at the first empty slot. Start Battle becomes clickable only if all eleven slots
        // are filled.
        foreach (var b in lightBullets)
        {
            if(b == null)
            {
                btnStartBattle.interactable = false;
                return;
            }
        }
        foreach (var b in mediumBullets)
        {
            if (b == null)
            {
                btnStartBattle.interactable = false;
                return;
            }
        }
        foreach (var b in heavyBullets)
        {
            if (b == null)
            {
                btnStartBattle.interactable = false;
                return;
            }
        }
        btnStartBattle.interactable = true;

    }

    /// <summary>
    /// Hides the picker with a sound. Its buttons stay in place until the next CreateButtons
    /// destroys them.
    /// </summary>
    void btnClose_Click()
    {
        sfxManager.Play("Pause", SFXType.UI);
        PanelBulletes.active = false;
    }
}
