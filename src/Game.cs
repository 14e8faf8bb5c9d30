/*
 * Runs the main menu flow of a Unity scene: three screens (start, ship choice, game) whose
 * switches are driven by button events and four reactive flags. Awake sets up settings and sound,
 * then rxSubscribe wires every button name to a handler, and the handlers mostly set isChoose,
 * isSelect, isQuest and isGame, whose own subscriptions drive UI animator states and ship
 * visibility. changeScreen does the actual screen swap and resets the flags for the screen it
 * shows. ShowQuest checks five saved counters against fixed targets, and the fifth ship can be
 * chosen only when all five are met.
 */
using System.Collections.Generic;
using UnityEngine;

using UniRx;
using UniRx.Diagnostics;
using UniRx.Triggers;
using System;
using System.Linq;

using UnityEngine.UI;
using DG.Tweening;
using VLib;



public class Game : MonoBehaviour
{

    /// <summary>
    /// Set in Awake to the last-awakened instance; nothing here clears it.
    /// </summary>
    public static Game instance;

    public static bool isRus;
    
    /// <summary>
    /// When true, the play button loads the next scene through LoadScreen instead of sliding to the
    /// ship choice screen.
    /// </summary>
    public bool isNotChoose;

    /// <summary>
    /// Index 0 is the start screen, 1 the ship choice screen and 2 the game screen; changeScreen
    /// and Update depend on this order.
    /// </summary>
    [Header("Экраны")]
    public List<CanvasGroup> screenCanvasGroup;
    /// <summary>
    /// Its width is the slide distance for screen transitions in changeScreen mode 2.
    /// </summary>
    public RectTransform mainCanvasRect;

    [Header("Параметры")]
    public BoolReactiveProperty isChoose;
    public BoolReactiveProperty isSelect;
    public BoolReactiveProperty isQuest;
    public BoolReactiveProperty isGame;
    public BoolReactiveProperty isStart;

    
    [Header("Настройки")]
    public bool isGameScene = true;

    [Header("Выбор корабля и прочая .....")]
    public List<Image> statImageList;
    public List<Image> questImageList;
    public List<Text> questTextList;
    public GameObject iconLockQuestObj;
    public GameObject particleObj;






    private void Awake()
    {
        instance = this;

        // Setting.Inst must be initialised before rxSubscribe, because the subscriptions and the
        // ApplyColor and ShipShow calls at its end read Setting.Inst.ds and Setting.Inst.gb.
        Setting.Inst.Init();
        rxSubscribe();

        Time.timeScale = 1;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;



        isRus = Application.systemLanguage == SystemLanguage.Russian;



        VSound.Play("fx_ambient", true, true, false, 0.5f);
        VSound.Play("game_music_01", true, true, false, 1);

    }
    private void rxSubscribe()
    {
        CompositeDisposable cd = new CompositeDisposable();
        // Holding the cheatBtn image for 5 seconds fires the delayed pointer-down handler;
        // releasing the pointer clears cd, which disposes both subscriptions, so a release before
        // 5 seconds cancels the pending action and nothing in cd stays subscribed after that.
        if (GameObject.Find("cheatBtn"))
        {
            Image cheatImg = GameObject.Find("cheatBtn").GetComponent<Image>();
            cheatImg.OnPointerDownAsObservable().Delay(TimeSpan.FromSeconds(5)).Subscribe(__ =>
            {
                Setting.Inst.OnLockAllItem();
                // 1000 is at least every target in ShowQuest's questTargetArray, so counters 1 to
                // 4 all read as met.
                Setting.Inst.ds.qDistance = 1000;
                Setting.Inst.ds.qDestroy = 1000;
                Setting.Inst.ds.qBonus = 1000;
                Setting.Inst.ds.qLose = 1000;

                VSound.Click();
            }).AddTo(cd);
            cheatImg.OnPointerUpAsObservable().Subscribe(_ =>
            {
                cd.Clear();
            }).AddTo(cd);
        }

        //-

        isStart.Value = true;


        //-
        VButton.onClick.Where(x => x.nameObject == "play").Subscribe(_ =>
        {
            if (!isNotChoose)
            {

                changeScreen(screenCanvasGroup[1], screenCanvasGroup[0], 2);

                isChoose.Value = true;
                isSelect.Value = false;
                isQuest.Value = false;
            }

            else
            {
                LoadScreen.Load();
            }

        }).AddTo(this);

        //-
        VButton.onClick.Where(x => x.nameObject == "more").Subscribe(_ =>
        {
            // Opens a store search URL built from the entry at index 1 of the list returned by
            // GetAccounts.
            Application.OpenURL("market://search?q=pub:" + Setting.Inst.ab.GetAccounts().value[1]);
        }).AddTo(this);

        //-
        VButton.onClick.Where(x => x.nameObject == "policy").Subscribe(_ =>
        {
            Application.OpenURL(Setting.Inst.ab.GetAccounts().value[4]);
        }).AddTo(this);

        //-
        VButton.onClick.Where(x => x.nameObject == "back_play").Subscribe(_ =>
        {
            VUIAnimator.SetState("game", 0);
            // The 0.3 s wait lets the "game" state animation play out before the slide back to the
            // start screen; TakeUntilDisable drops the switch if this object is disabled first.
            Observable.Timer(TimeSpan.FromSeconds(.3f)).TakeUntilDisable(this).Subscribe(__ => changeScreen(screenCanvasGroup[0], screenCanvasGroup[2], 2));

        }).AddTo(this);


        //------------------

        VButtonLock.onClickLockButton.Where(x => x.nameObject == "choose").Subscribe(x =>
        {
            // Ship id 4 is chosen only if ShowQuest(true) reports all quests met; any other id
            // passes straight through. A failed choice of ship 4 opens the quest panel
            // (ShowQuest(false) sets isQuest) and leaves the choice screen.
            if (x.id != 4 || ShowQuest(true))
            {
                Setting.Inst.gb.choose = x.id;
                isSelect.Value = true;


                // ShipShow(false, id) hides the preview ships and spawns a copy of the chosen one
                // at the selection point.
                ShipShow(false, Setting.Inst.gb.choose);

                // FindObjectsOfTypeAll also returns inactive buttons, so color buttons on a hidden
                // panel get the right highlight before it opens.
                List<VButton> list = Resources.FindObjectsOfTypeAll<VButton>().Where(btn => btn.nameObject == "color").ToList();
                foreach (var item in list)
                {
                    // Highlights only the color button whose id equals the saved color of the
                    // chosen ship.
                    item.state.Value = item.id == Setting.Inst.ds.colorShipList[Setting.Inst.gb.choose] ? 1 : 0;
                }
            }
            else
            {
                ShowQuest(false);
                isChoose.Value = false;
            }

        }).AddTo(this);

        //-
        VButton.onClick.Where(x => x.nameObject == "close_select").Subscribe(__ =>
        {
            isSelect.Value = false;

            ShipShow(true);

        }).AddTo(this);

        //-
        VButton.onClick.Where(x => x.nameObject == "color").Subscribe(x =>
        {
            Setting.Inst.ds.colorShipList[Setting.Inst.gb.choose] = x.id;
            ApplyColor();

            // Unlike the choose handler, FindObjectsOfType only returns active objects, so only
            // visible color buttons are reset before the clicked one is set to 1.
            List<VButton> list = FindObjectsOfType<VButton>().Where(btn => btn.nameObject == "color").ToList();
            foreach (var item in list)
            {
                item.state.Value = 0;
            }

            x.state.Value = 1;

        }).AddTo(this);

        //-
        VButton.onClick.Where(x => x.nameObject == "select").Subscribe(x =>
        {
            isGame.Value = true;
            isSelect.Value = false;
            isChoose.Value = false;


            // The short delay lets the flag changes above start their closing animations before
            // the slide to the game screen.
            Observable.Timer(TimeSpan.FromSeconds(.1f)).TakeUntilDisable(this).Subscribe(__ => changeScreen(screenCanvasGroup[2], screenCanvasGroup[1], 2));
            // Moves the ship spawned by the choose handler to local origin under its parent over
            // one second.
            GameMode.Inst.ship.transform.DOLocalMove(Vector3.zero, 1);

        }).AddTo(this);

        //-
        VButton.onClick.Where(x => x.nameObject == "close_quest").Subscribe(__ =>
        {
            isQuest.Value = false;
            isChoose.Value = true;

        }).AddTo(this);

        //-
        isChoose.Subscribe(b => 
        {
            // Choose-screen animations and particles run only in the game scene.
            if (isGameScene)
            {
                // State 1 plays the opening and 0 the closing of the choose panel; the particle
                // object follows the same flag.
                VUIAnimator.SetState("choose", b ? 1 : 0);

                ShipShow(b);

                particleObj.SetActive(b);
            }
        }).AddTo(this);

        //-
        isSelect.Subscribe(b => 
        { 
            VUIAnimator.SetState("select", b ? 1 : 0); 

            if (b)
            {
                Ship ship = GameMode.Inst.shipList[Setting.Inst.gb.choose];
                VTextValue.FindText("ship_name").valueString.Value = ship.shipName;

                // Stats are read on a 0–10 scale, for example speedUp 7 gives a fill of 0.7;
                // Image.fillAmount clamps anything outside 0–1.
                statImageList[0].fillAmount = ship.speedUp / 10f;
                statImageList[1].fillAmount = ship.shield / 10f;
                statImageList[2].fillAmount = ship.attack / 10f;
            }
        }).AddTo(this);

        //-
        isQuest.Subscribe(b => { VUIAnimator.SetState("quest", b ? 1 : 0); }).AddTo(this);


        //-
        Observable.Interval(TimeSpan.FromSeconds(1)).TakeUntilDisable(this).StartWith(0).Subscribe(_ =>
        {
            if (isChoose.Value)
            {
                iconLockQuestObj.SetActive(!ShowQuest(true));

                ApplyColor();
            }
        }).AddTo(this);


        //-
        ApplyColor();
        // With num -1 this destroys any spawned ship unless isGame is true.
        ShipShow(false);

        //-
        VUIAnimator.SetDefault("start");
        VUIAnimator.SetState("start", 1);

    }

    /// <summary>
    /// Modes: 0 swaps instantly, 1 cross-fades over 0.3 s, 2 slides over 0.3 s; any other value
    /// changes no visibility but still runs the flag updates below.
    /// </summary>
    public void changeScreen(CanvasGroup show, CanvasGroup hide, int mode = 0)
    {
        AdmobController.Instance.SceneLoading();



        // Both screens stay non-interactive until the swap finishes, which also blocks the Escape
        // handling in Update during a transition.
        hide.interactable = false;
        show.interactable = false;
        show.alpha = 1;

        switch (mode)
        {
            case 0:
                hide.gameObject.SetActive(false);
                show.gameObject.SetActive(true);

                hide.interactable = true;
                show.interactable = true;
                break;

            case 1:
                show.alpha = 0;

                show.gameObject.SetActive(true);

                show.DOFade(1, .3f);
                hide.DOFade(0, .3f);

                Observable.Timer(TimeSpan.FromSeconds(.3f)).Subscribe(_ =>
                {
                    hide.gameObject.SetActive(false);

                    hide.interactable = true;
                    show.interactable = true;
                });
                break;

            case 2:
                // Direction comes from list order: showing index 1 over index 0 gives true, so the
                // new screen enters from the right (+width) and the old leaves left; showing 0
                // over 2 gives false and the motion is mirrored.
                bool direct = screenCanvasGroup.FindIndex(x => x == show) > screenCanvasGroup.FindIndex(x => x == hide);

                show.transform.localPosition = new Vector3(mainCanvasRect.rect.width * (direct ? 1 : -1), 0);

                show.gameObject.SetActive(true);
                show.transform.DOLocalMoveX(0, .3f);
                hide.transform.DOLocalMoveX(-mainCanvasRect.rect.width * (direct ? 1 : -1), .3f);

                Observable.Timer(TimeSpan.FromSeconds(.3f)).Subscribe(_ =>
                {
                    hide.gameObject.SetActive(false);
                    // The hidden screen is recentred so the next slide can start it from an
                    // offset.
                    hide.transform.localPosition = Vector3.zero;

                    hide.interactable = true;
                    show.interactable = true;
                });
                break;
        }


        //------------------

        if (show == screenCanvasGroup[0]) // start
        {
            isStart.Value = true;
            isGame.Value = false;

            ShipShow(false);

            VUIAnimator.SetDefault("start");
            Observable.Timer(TimeSpan.FromSeconds(.3f)).Subscribe(_ => VUIAnimator.SetState("start", 1));

            //-
            VSound.Play("game_music_01", true, true, false, 1);
        }

        if (show == screenCanvasGroup[1])
        {
            isStart.Value = false;
            isGame.Value = false;

            ShipShow(true);
            // Called only for its side effects here: it can set the fifth ship's color from -1 to
            // 0 and its name once all quests are met.
            ShowQuest(true);

            VUIAnimator.SetDefault("choose");
            Observable.Timer(TimeSpan.FromSeconds(.3f)).Subscribe(_ => VUIAnimator.SetState("choose", 1));

        }

        if (show == screenCanvasGroup[2]) // game
        {
            VUIAnimator.SetDefault("game");
            Observable.Timer(TimeSpan.FromSeconds(.3f)).Subscribe(_ => VUIAnimator.SetState("game", 1));


            VSound.Pause("game_music_01", true);
            VSound.Play("game_music_02", true, true, true, 1);
        }

    }

    /// <summary>
    /// show toggles every preview ship; num at least 0 with show false spawns a playable copy of
    /// that ship; num -1 with show false outside the game destroys the current spawned ship.
    /// </summary>
    public void ShipShow(bool show, int num = -1)
    {
        float durStart = .3f;
        if (isStart.Value)
        {
            // On the start screen ships hide at once instead of after the 0.3 s animation.
            durStart = 0f;
        }

        // Showing activates ships immediately, while hiding waits until the "ship" state animation
        // has run its duration.
        Observable.Timer(TimeSpan.FromSeconds(show ? 0 : durStart)).TakeUntilDisable(this).Subscribe(_ =>
        {
            foreach (var item in GameMode.Inst.shipList)
            {
                item.gameObject.SetActive(show);
            }
        });

        // Ease.OutQuad is used when showing and Ease.InQuad when hiding.
        VStateAnimator.PlayAnima("ship", durStart, show ? 0 : 1, show ? 1 : 2, show ? Ease.OutQuad : Ease.InQuad);

        //-
        if (num >= 0 && !show)
        {
            // create
            GameObject shipObj = VLab.spawnObj(GameMode.Inst.shipList[num].gameObject, GameMode.Inst.playerTrans);
            if (shipObj.GetComponent<VStateAnimator>() != null)
            {
                // The spawned copy loses its VStateAnimator.
                Destroy(shipObj.GetComponent<VStateAnimator>());
            }

            //-
            shipObj.transform.position = GameMode.Inst.selectPosTrans.position;
            GameMode.Inst.ship = shipObj.GetComponent<Ship>();
        }

        //-
        if (GameMode.Inst.ship != null && num == -1 && !isGame.Value)
        {
            // del
            Destroy(GameMode.Inst.ship.gameObject);
            GameMode.Inst.ship = null;
        }
    }

    public void ApplyColor()
    {
        // Assumes colorShipList has at least as many entries as shipList.
        for (int i = 0; i < GameMode.Inst.shipList.Count; i++)
        {
            GameMode.Inst.shipList[i].SetColor(Setting.Inst.ds.colorShipList[i]); // apply
        }
    }

    /// <summary>
    /// isCheck true only evaluates the quests; false also opens the quest panel and fills in its
    /// icons and texts. Returns true only when all five quests are met.
    /// </summary>
    public bool ShowQuest(bool isCheck = false)
    {
        bool[] isQuestOk = new bool[] { false, false, false, false, false };

        // Targets in order: ships unlocked, distance, objects destroyed, bonuses collected, lose
        // count.
        int[] questTargetArray = new int[] { 4, 500, 250, 50, 20 };

        DataSave ds = Setting.Inst.ds;

        // Starts at 4 and subtracts each locked item named choose0 to choose3; for example with
        // choose1 and choose3 locked it yields 2, below the target of 4. Several locked entries
        // with the same name are each subtracted.
        int qChoose = 4 - ds.itemLockList.Count(x => x.nameObjId.Equals("choose0") && x.isLock) - ds.itemLockList.Count(x => x.nameObjId.Equals("choose1") && x.isLock) - ds.itemLockList.Count(x => x.nameObjId.Equals("choose2") && x.isLock) - ds.itemLockList.Count(x => x.nameObjId.Equals("choose3") && x.isLock);


        if (qChoose >= questTargetArray[0]) // choose
        {
            isQuestOk[0] = true;
        }

        if (ds.qDistance >= questTargetArray[1]) // distance
        {
            isQuestOk[1] = true;
        }

        if (ds.qDestroy >= questTargetArray[2]) // destroy
        {
            isQuestOk[2] = true;
        }

        if (ds.qBonus >= questTargetArray[3]) // bonus
        {
            isQuestOk[3] = true;
        }

        if (ds.qLose >= questTargetArray[4]) // lose
        {
            isQuestOk[4] = true;
        }

        if (!isCheck)
        {
            isQuest.Value = true;

            for (int i = 0; i < isQuestOk.Length; i++)
            {
                // Frame 1 of the "quest_box" sprite marks a met quest and frame 0 an unmet one.
                questImageList[i].sprite = Setting.Inst.db.GetSprite("quest_box", isQuestOk[i] ? 1 : 0);
            }

            // Each line shows progress as current/target, for example "(320/500)" for distance;
            // the text is Russian or English depending on isRus.
            questTextList[0].text = isRus ? "Открыть все корабли <b>(" + qChoose + "/" + questTargetArray[0] + ")</b>" : "Open all ships <b>(" + qChoose + "/" + questTargetArray[0] + ")</b>";
            questTextList[1].text = isRus ? "Получить 500 очков <b>(" + ds.qDistance + "/" + questTargetArray[1] + ")</b>" : "Get 500 points <b>(" + ds.qDistance + "/" + questTargetArray[1] + ")</b>";
            questTextList[2].text = isRus ? "Уничтожить 250 объектов <b>(" + ds.qDestroy + "/" + questTargetArray[2] + ")</b>" : "Destroy 250 objects <b>(" + ds.qDestroy + "/" + questTargetArray[2] + ")</b>";
            questTextList[3].text = isRus ? "Собрать 50 артефактов <b>(" + ds.qBonus + "/" + questTargetArray[3] + ")</b>" : "Collect 50 artifacts <b>(" + ds.qBonus + "/" + questTargetArray[3] + ")</b>";
            questTextList[4].text = isRus ? "Сыграть 20 раз <b>(" + ds.qLose + "/" + questTargetArray[4] + ")</b>" : "Play 20 times <b>(" + ds.qLose + "/" + questTargetArray[4] + ")</b>";
        }

        //-
        if (isQuestOk.All(x => x))
        {
            if (ds.colorShipList[4] == -1) // 5-й корабль, выбранный по умолчанию
            {
                ds.colorShipList[4] = 0;
            }

            VTextValue.FindText("5_ship_name").valueString.Value = "Phantom: 76";

            return true;
        }

        return false;
    }

    //-
    public void btnShowAds()
    {
        VSound.Click();

        VAdsPopup.Init(0, Setting.Inst.db.coinForAds, 0, 0);
        // Take(1) credits the coins once per popup; the subscription is tied to the popup's
        // disposable, and progress is saved right after the coins are added.
        VAdsPopup.eventOk.Take(1).Subscribe(_ =>
        {
            Setting.Inst.COIN.Value += Setting.Inst.db.coinForAds;

            Setting.Inst.SaveProgress();
        }).AddTo(VAdsPopup.disPopup);
    }

    //-
    public void btnRestart()
    {
        // Closes the game and lose panels, then after their 0.3 s animation slides back to the
        // start screen.
        VUIAnimator.SetState("game", 0);
        VUIAnimator.SetState("lose", 0);
        Observable.Timer(TimeSpan.FromSeconds(.3f)).TakeUntilDisable(this).Subscribe(__ => changeScreen(screenCanvasGroup[0], screenCanvasGroup[2], 2));
    }






    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // On the start screen Escape quits the application.
            if (screenCanvasGroup[0].gameObject.activeSelf) // start
            {
                Application.Quit();
            }

            // Screen 1 must be interactable, so Escape during a slide, while interactable is
            // false, is ignored; the flags are reset first so the panels close before the slide
            // back.
            if (!screenCanvasGroup[0].gameObject.activeSelf && screenCanvasGroup[1].gameObject.activeSelf && screenCanvasGroup[1].interactable) // choose
            {
                VSound.Click();

                isSelect.Value = false;
                isChoose.Value = false;
                isQuest.Value = false;
                

                Observable.Timer(TimeSpan.FromSeconds(.3f)).TakeUntilDisable(this).Subscribe(_ => changeScreen(screenCanvasGroup[0], screenCanvasGroup[1], 2));
            }

            if (!screenCanvasGroup[0].gameObject.activeSelf && screenCanvasGroup[2].gameObject.activeSelf && screenCanvasGroup[2].interactable) // game
            {
                VSound.Click();

                VUIAnimator.SetState("game", 0);

                // Same as the back_play button: close the game panel, wait 0.3 s, slide to the
                // start screen.
                Observable.Timer(TimeSpan.FromSeconds(.3f)).TakeUntilDisable(this).Subscribe(_ => changeScreen(screenCanvasGroup[0], screenCanvasGroup[2], 2));
            }
        }
    }


}
