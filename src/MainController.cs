using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using UnityEngine.EventSystems;
using CodeStage.AntiCheat.ObscuredTypes;

public class MainController : MonoBehaviour
{

    // статический экземпляр класса
    public static MainController Instance;

    // событие обновления состояния счетчика таксов
    public static Action OnTaxesChanged;

    // событие обновления профиля игрока
    public static Action OnProfileChanged;

    // событие при достижении нового уровня
	public static Action OnLevelUP;

    // прогресс счетчика исходящих доходов от мирных зданий в процентах от полной завершенности
	public static ObscuredFloat TaxesProgress = 0;

    // интервал обновления счетчика налогов в секундах
	public static ObscuredFloat TaxesIncomeTimeout = 10;

    // текущее состояние копилки мирных зданий
	public static ObscuredFloat CurrentTaxesAmount = 0;

    // сколько монет начисляется с мирных строений в час
	public static ObscuredFloat TaxesPerHour = 0;

    // сколько монет в час начисляется с мирных построек при наших елочках высоких и зеленых
	public static ObscuredFloat TaxesPerHourMax = 0;

    // сколько монет в час начисляется с построек при наших наилучших обстоятельствах
	public static ObscuredFloat TaxesPerHourBest = 0;

    // сколько секунд осталось до конца текущего периода
	public static ObscuredFloat SecondsToNextPeriod = 0;

    // какой сегодня период
	public static ObscuredInt TaxPeriodIndex = 0;

    // максимально возможный объем сбора налогов (монеты)
	public static ObscuredFloat MaxTaxesAmmount = 100;

    // активна ли в данный момент подсказка о ресурсах?
	public static ObscuredBool TaxesHintActive = false;

    // в бою??
	public static ObscuredBool InBattle = false;

    // закончена-ли битва?
	public static ObscuredBool BattleFinished = false;

    // 0 - не закончено, 1 - победа, 2 - поражение
	public static ObscuredInt BattleResult = 0;

	// включен ли пункт в интерфейсе
	public static ObscuredBool QuestAvaliable = false;
	public static ObscuredBool LeagueAvaliable = false;
	public static ObscuredBool ClanAvaliable = false;
	public static ObscuredBool ClanWarAvaliable = false;
	public static ObscuredBool TrainingAvaliable = false;

    // можно ли собирать налоги
    public static ObscuredBool CanCollectTaxes = false;

    // локация найма
	public ObscuredInt HireLocation = 0;

    // готовы ли герои к найму
	public bool HireReady = false;

    // скорость прокрутки (в укороченных окнах чат+лидер борд и т.д.)
	public static float ScrollSencity = 150f;

    // громкости эффекты и музыки
	public static float SoundVolume = 0.3f;
	public static float MusicVolume = 0.3f;

    // сколько наших голубков распылено было в последней битве
	public static ObscuredInt KillsMyHeroes = 0;

    // сколько голубков распылено было в последней битве
	public static ObscuredInt LastBattleKills = 0;

    // время последнего начисления налогов
	public static ObscuredFloat LastTaxesCollect = 0;

    // код языка, если 0 - русский иначе - английский (возможны и дальнейшие расширения в этом плане)
	public static int CurrentLanguage = 0;

	public Canvas DebugCanvas;

	public static ObscuredInt SelectedEventID = 0;

    // процесс асинхронной загрузки сцены
	public static AsyncOperation SceneLoadingProgress;

	public Action OnReload;

    // тип текущего боя
	public static BattleType CurrentBattle = 0;

    public static Reward BattleReward;

    public static GameEvent CurrentEvent = null;

    public Image chatFlag;

	public ObscuredBool DebugBuild = false;
	public ObscuredBool CleanFirstRun = false;
    public static ObscuredBool TestFlag = false;

	private ObscuredFloat LastUpdateTime = 0;

    // устанавливает значения полей по умолчанию
	void Awake()
	{
		// Only the first instance applies settings and becomes Instance. Later ones skip all of
		// this.
		if (Instance == null)
		{
			if (CleanFirstRun)
			{
				// Runs before the volume reads below, so a clean first run always starts at the
				// 0.3 defaults.
				PlayerPrefs.DeleteAll();
			}

			// ios и андроид - не дебаг версии!
			if (Application.platform != RuntimePlatform.WindowsEditor)
			{
				FightController.TestFlag = false;
                MainController.TestFlag = false;
			}

			SoundVolume = PlayerPrefs.GetFloat("SoundVolume", 0.3f);
			MusicVolume= PlayerPrefs.GetFloat("MusicVolume", 0.3f);

			Instance = this;

			// по умолчанию герои не готовы к найму
			HireReady = false;

			// pushController is created by its field initializer before Awake runs, so it exists
			// here. Clearing drops pushes scheduled by an earlier session.
			pushController.Clear();
		}
	}

	public ObscuredBool startPushCheck = true;

    private LocalPushController pushController = new LocalPushController();

	void Start()
	{
        // подписываемся на событие завершения начальной загрузки
        ServerController.OnLoginFinished += StartTaxesUpdate;
		ServerController.OnLoginFinished += OnLogin;
		
        // подписываемся на событие завершения загрузки карты
		MapController.OnMapLoaded += OnMapLoadedEvent;

        // подписываемся на событие обработки результатов запроса static
        ServerController.OnStaticLoaded += ActionOnReload;

        // On both events ActionOnReload is added before UpdateAllPanels, so HeroPanel loads before
        // the panels refresh.
        OnReload += ActionOnReload;

        // подписываемся на событие обработки результатов запроса static
        ServerController.OnStaticLoaded += UpdateAllPanels;
        OnReload += UpdateAllPanels;

        // подписываемся на событие изменения счетчика таксов
        OnTaxesChanged += UpdateAllPanels;

        // подписываемся на событие изменения ресурсов у игрока
        Player.OnResourcesChanged += UpdateAllPanels;

		// для музыки
		SoundController.Instance.FadeIn();
		var pausePlayer = UnityEngine.Random.Range(5f, 10f);
		SoundController.Instance.ResumeMusic(pausePlayer);

        // пуши
        startPushCheck = PlayerPrefs.GetString("OnNotific") == "on";

        // Для пушей
        isCompleteLoaded = true;
	}

    /// <summary>
    /// Set at the end of Start. Pause events before that point are ignored.
    /// </summary>
    bool isCompleteLoaded = false;



    /// <summary>
    /// Загрузка предметов, надетых на красоту врага
    /// </summary>
    public void LoadEnemyBonusesItem()
    {
        Dictionary<int, Item> ClothAtEnemyUnit = OnlineBuffer.Instance.ClothAtEnemyUnit;

        foreach (KeyValuePair<int, Item> pair in ClothAtEnemyUnit)
        {
            foreach (Hero enemy in OnlineBuffer.Instance.EnemyTeam)
            {
                foreach (KeyValuePair<int, Item.ItemOnHero> onHero in pair.Value.itemsOnHero)
                {
                    // The bonus is applied once for each item-on-hero entry that matches an
                    // enemy's ID.
                    if (enemy.ID == onHero.Value.heroID)
                    {
                        bool isITemEnchanted = false;

                        // A stat ID above 7 is passed on as enchanted.
                        if (pair.Value.ItemStatID > 7)
                            isITemEnchanted = true;

                        InventoryItems.Instance.SetClothBonuses(pair.Value.ItemStatID, enemy, pair.Value.ItemStatValue, isITemEnchanted, true, pair.Value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Клонирование словаря
    /// </summary>
    /// <param name="original"></param>
    /// <returns></returns>
    public static Dictionary<TKey, TValue> CloneDictionaryCloningValues<TKey, TValue>(Dictionary<TKey, TValue> original)
    where TValue : ICloneable
    {
        // The original comparer is kept, so key lookups behave the same in the copy. Values are
        // cloned through ICloneable but keys are shared. Every value must be non-null.
        Dictionary<TKey, TValue> ret = new Dictionary<TKey, TValue>(original.Count,
                                                                    original.Comparer);
        foreach (KeyValuePair<TKey, TValue> entry in original)
        {
            ret.Add(entry.Key, (TValue)entry.Value.Clone());
        }
        return ret;
    }

	/// <summary>
	/// Событие при входе игрока
	/// </summary>
	public void OnLogin()
	{
		Interface.Instance.CloseServerLoading();
	}

	/// <summary>
	/// Загружает главную сцену
	/// </summary>
	public void OpenMainScene()
	{
		StaticContent.Instance.ShowInterface(true);
		if (OnReload != null)
			OnReload();

		// если игрок только что закончил битву
		if (MainController.InBattle)
		{
            // Cleared first, so the battle branch runs only once per return from battle.
            MainController.InBattle = false;

			// вычислить заработанные очки славы
			if (MainController.CurrentBattle == BattleType.PVPLeague || MainController.CurrentBattle == BattleType.PVPClan)
                SetLeagueReward();

			// Rush and both raid types get no win or loss window here.
			if (MainController.CurrentBattle != BattleType.Rush && MainController.CurrentBattle != BattleType.ClanRaid && MainController.CurrentBattle != BattleType.PersonalRaid)
				ShowBattleReward();

			// Для музыки

			var pausePlayer = UnityEngine.Random.Range(10f, 20f);
			SoundController.Instance.ResumeMusic(pausePlayer);

		} else
		{
            // Для музыки
            var pausePlayer = UnityEngine.Random.Range(10f, 20f);
            SoundController.Instance.ResumeMusic(pausePlayer);
         }

        OnlineBuffer.Instance.InvokeUpdate();

		// если в обучении, то запустить обучение с пошаговой базы
		if (TutorialController.InProgress)
		{
			// обучение - набор готовой армии
			if (TutorialController.Step == 6)
			{
				// Each step advances only from its exact predecessor, 6 to 7 and 13 to 14.
				TutorialController.Instance.BeginStep(7);
			}


			// обучение - в ресурсами
			if (TutorialController.Step == 13)
			{
				TutorialController.Instance.BeginStep(14);
			}
		}

        // показать окно при достижении нового уровня
        else if (OnlineBuffer.LevelChanged)
        {
            // Cleared before the window opens, so it shows once per level change. The check is
            // skipped while the tutorial is in progress.
            OnlineBuffer.LevelChanged = false;
            Interface.Instance.ShowLevelWindow();
        }

        AdditionalTutor.Instance.updateTutorial();

        // задание камере позиции
        GatePanel.Instance.setCamera(Storage.Instance.mainCam);
	}

	public void LoadDebugBattle(int team_size,int PrimaryPower)
	{
		MainController.CurrentBattle = BattleType.Debug;

        List<NPCStat> FakeBattle = new List<NPCStat>();

		// Heroes get IDs 1 to team_size. A team_size of 0 or less gives an empty team.
		for (int i = 1; i <= team_size; i++)
        {
            // The second power is half the primary, truncated: 15 gives 7.
            NPCStat current = new NPCStat(i,1, 5, 0, 1, PrimaryPower, (int)(PrimaryPower * 0.5f), -1);
			FakeBattle.Add(current);
        }

        OnlineBuffer.Instance.LoadNPCHeroes(FakeBattle,false);
		Interface.Instance.ToBattle();
	}

	public void SetLanguage(int code)
	{
        if (CurrentLanguage != code)
        {
			// Localization is reloaded only when the code actually changes.
			ServerController.Instance.ChangeLocalization(code);
        }

        // для многоязыкости
		CurrentLanguage = code;
	}

	#region battle methods
	public static void SetBattleReward(Reward reward)
	{
		// Current dust and glory are stored as the reward's previous values.
		reward.PrevMagicDust = Player.Instance.MagicDust;
		reward.PrevGlory = Player.Instance.Glory;
		BattleReward = reward;
	}
	#endregion

    private void OnMapLoadedEvent()
    {
    }

    #region actions_and_vent
    private void ActionOnReload()
    {
        HeroPanel.Instance.Load();
    }
    #endregion

    #region update_methods
    private void UpdateAllPanels()
    {
        // Each panel is checked for null, since panels that are not open are skipped.
        if (MainStatusPanel.Instance != null)
            MainStatusPanel.Instance.UpdatePanel();

        if (StatusPanel.Instance != null)
            StatusPanel.Instance.UpdatePanel();

		if (TaxesWindow.Instance != null)
            TaxesWindow.Instance.UpdateWindow();

		if (BuildingsWindow.Instance != null)
            BuildingsWindow.Instance.UpdateTaxes();
    }
    #endregion


    public void SetRushReward()
    {
        SetBattleReward(new Reward() {Gold = FightController.Instance.gold});
    }

    public void SetLeagueReward()
    {
        LeagueStat league = BalanceController.Instance.GetLeague(LeagueController.CurrentLeague);
        Reward reward = new Reward();
        if (BattleResult == 1)
        {
            reward.Gold = league.FightWin.Gold;
            reward.Crystals = league.FightWin.Crystal;
            // Glory is the change since the battle started, taken the same way for a win or a
            // loss, and it can be negative. Any result other than 1 uses the FightLoose table.
            reward.Glory = Player.Instance.Glory - Player.BeforeBattleGlory;
        } else {
            reward.Gold = league.FightLoose.Gold;
            reward.Crystals = league.FightLoose.Crystal;
            reward.Glory = Player.Instance.Glory - Player.BeforeBattleGlory;
        }
        SetBattleReward(reward);
    }

    /// <summary>
    /// Показывает окно с наградой за битву (если такое возможно)
    /// </summary>
    public void ShowBattleReward()
    {
        // Any result other than 1, including 0 (not finished), shows the loss window.
        if (BattleResult == 1)
        {
            Interface.Instance.ShowWinWindow(CurrentBattle, BattleReward);
            if(CurrentBattle == BattleType.Attack || CurrentBattle == BattleType.Riot)
                SoundController.Instance.PlaySound("VictoryCity");
            else
                SoundController.Instance.PlaySound("VictoryBattle");
        }
        else
        {
            Interface.Instance.ShowLooseWindow(CurrentBattle, BattleReward);
            if (CurrentBattle == BattleType.Attack || CurrentBattle == BattleType.Riot)
                SoundController.Instance.PlaySound("LooseCity");
            else
                SoundController.Instance.PlaySound("LooseBattle");
        }
    }

    #region taxes_methods
    /// <summary>
    /// Запускает повторяющуюся функцию обновления счетчика ресурсов короля
    /// </summary>
    public void StartTaxesUpdate()
    {
        // Runs at once and then at the interval read at this moment. Changing TaxesIncomeTimeout
        // later does not change the running interval.
        InvokeRepeating("UpdateTaxes", 0, TaxesIncomeTimeout);
    }

    public bool IsCanCollect()
    {
        // UpdateCities runs only when the flag goes from false to true. The method always returns
        // true.
        if (!CanCollectTaxes)
        {
            CanCollectTaxes = true;
            MapController.Instance.UpdateCities();
        }
        return true;
    }

    ///<summary>
    ///Обновляет данные о начислениях таксов
    ///</summary>
    public void UpdateTaxes()
    {
        //секунд с момента заряда
        float SecondsFromLastCharge = 0;

        if (OnlineBuffer.Instance.LastTaxTime > 0)
        {
            // LastTaxTime of zero or less leaves elapsed time at 0, so the amount and the progress
            // both come out 0.
            SecondsFromLastCharge = OnlineBuffer.ServerTime - OnlineBuffer.Instance.LastTaxTime;
        }

        //сколько периодов начисления прошло с момента заряда
        float PeriodsPassed = SecondsFromLastCharge / BalanceController.TaxPeriod;

        // The model is chosen by whole periods only, since the fraction is truncated: 2.9 periods
        // picks the same model as 2.
        var Period = BalanceController.Instance.SearchTaxModel((int)PeriodsPassed);
        
        //На сколько преумножить тексы от мирных зданий
        float TaxesMult = Period.K;

        //длительность периода и час начала его отсчета
        float RequiredSeconds = Period.MaxHours * 3600f;
        // For the first model (ID 1 or lower) the bar counts from zero. Otherwise it counts from
        // one hour before the model's MinHours.
        var MinHours = Period.MinHours - 1;
        if (Period.ID <= 1)
            MinHours = 0;

        //Время до следующего периода
        var SecondsToPeriodeEnd = RequiredSeconds - SecondsFromLastCharge;
        if (SecondsToPeriodeEnd < 0)
            SecondsToPeriodeEnd = 0;
        SecondsToNextPeriod = SecondsToPeriodeEnd;

        TaxesPerHour = Storage.Instance.GetTotalIncome();

        //ЖЕЛЕЗОБЕТОН
        var CONCRETE = BalanceController.Instance.GetGeneralBranch(2);
        // Progress N uses upgrade index N-1, so Progress 0 gives no bonus. A RewardValue of 0.1
        // turns 200 per hour into 220.
        if (CONCRETE.Progress > 0)
        {
            var upgrade = CONCRETE.GetUpgradeByIndex(CONCRETE.Progress - 1);
            float AddPercent = upgrade.RewardValue;
            //умножение с учетом бонуса за изучение
            TaxesPerHour = TaxesPerHour * (1.0f + AddPercent);
        }

        // Captured after the research bonus but before the period multiplier, so Best never
        // includes Period.K.
        TaxesPerHourBest = TaxesPerHour;

        //Собираемые налоги умножаются на множитель периода
        TaxesPerHour = TaxesPerHour * TaxesMult;

        if (PeriodsPassed < 0)
            PeriodsPassed = 0;
        //Исходя из числа периодов и таксов в час рассчитываем значение счетчика
        CurrentTaxesAmount = (int)(PeriodsPassed * TaxesPerHour);

        if (CurrentTaxesAmount < 0)
            CurrentTaxesAmount = 0;
        
        //На сколько заполнен коллектор %

        if (SecondsFromLastCharge > RequiredSeconds)
            SecondsFromLastCharge = RequiredSeconds;

        // Example: MaxHours 4 and MinHours 3 give a cap of 14400 s and a start at 7200 s. At 10800
        // s, 3600 counts, so progress is 0.25.
        var RightSeconds = SecondsFromLastCharge - MinHours * 3600;
        if (RightSeconds < 0)
            RightSeconds = 0;

        TaxesProgress = RightSeconds / RequiredSeconds;

        // With less than one coin collected the bar is shown empty, whatever the elapsed time.
        if (CurrentTaxesAmount < 1)
            TaxesProgress = 0;

        // The return value is ignored. The call only matters the first time, when it raises
        // CanCollectTaxes and refreshes the cities.
        IsCanCollect();

        // Listeners are not notified during a battle, but the values are still recalculated.
        if (OnTaxesChanged != null && !MainController.InBattle)
            OnTaxesChanged();
    }


    ///<summary>
    ///Обнуляет показания сбора налогов
    ///</summary>
    public void ResetTaxes()
	{
        TaxesProgress = 0;
		CurrentTaxesAmount = 0;
		if (OnTaxesChanged != null && !MainController.InBattle)
			OnTaxesChanged ();
	}
    #endregion

    #region external_requests
    /// <summary>
    /// Вызов при поставении игры на паузу
    /// </summary>
    /// <param name="pauseStatus">If set to <c>true</c> pause status.</param>
    void OnApplicationPause(bool pauseStatus)
	{
        // Before Start has finished, pause and resume do nothing to pushes.
        if (!isCompleteLoaded)
            return;
        // Going to the background schedules local pushes, but only if they are enabled. Coming
        // back clears them.
        if (pauseStatus)
        {
            if (startPushCheck)
            {
                pushController.StartPush();
            }
        }
        else
        {
            pushController.Clear();
        }
	}

    // Для пушей
    /// <summary>
    /// Вызов при закрытии приложения
    /// </summary>
    void OnApplicationQuit()
    {
        // Unlike pause, this does not check isCompleteLoaded.
        if (startPushCheck)
        {
            pushController.StartPush();
        }
    }
    #endregion

    #region scene_mngr
    /// <summary>
    /// Загружает в установленном формате солдат битвы, вызывает сцену битвы
    /// </summary>
    public void ToBattleScene()
	{
		// закрытие всех окон
		Interface.Instance.CloseAllWindows();

		// стоп музыки
		SoundController.Instance.PauseMusic();

		StartCoroutine("LoadBattleScene");
	}
	
	/// <summary>
	/// Загружает BATTLE сцену в конце кадра
	/// </summary>
	/// <returns>The battle scene.</returns>
	public IEnumerator LoadBattleScene()
	{
		// The scene load waits until the end of the current frame.
		yield return new WaitForEndOfFrame();

		// загружаем сцену
		SceneManager.LoadScene("battle",LoadSceneMode.Additive);
	}
    #endregion

    #region onlineLoading
    public void UpdateLoading()
    {
    }
    #endregion

    public void StartHire(int location_id)
    {
        // The hire UI state is set before the server request is sent.
        Interface.Instance.SetHireState(1);
        ServerController.Instance.HireStart(location_id);
    }

    /// <summary>
    ///  Если попали в один из обджектов в списке, то возвращает истину
    /// </summary>
    /// <param name="NameList"></param>
    /// <returns></returns>
    public bool isObjectSelected(string[] NameList)
	{
		PointerEventData pointerData = new PointerEventData(EventSystem.current)
		{
			position = Input.mousePosition
		};
		
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointerData, results);
		
		foreach (RaycastResult result in results)
		{
			foreach (string tempName in NameList)
			{
				// Names must match exactly. The first hit found returns.
				if (result.gameObject.name == tempName)
				{
					return true;
		}
			}
		}

		return false;
	}

    /// <summary>
    /// Если попали в объект с заданным именем, то возвращает истину
    /// </summary>
    /// <param name="need_name"></param>
    /// <param name="result"></param>
    /// <returns></returns>
	public bool IsObjectSelected(string need_name, out GameObject result)
	{
        PointerEventData pointerData = new PointerEventData(EventSystem.current)
		{
			position = Input.mousePosition
		};
		
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointerData, results);
		
        foreach (RaycastResult res in results)
		{
            if (res.gameObject.name == need_name)
			{
                result = res.gameObject;
                return true;
			}
		}

		// When nothing matches, result is always set to null.
		result = null;
        return false;
	}

    public ListMember GetSelectedMember()
    {
        PointerEventData pointerData = new PointerEventData(EventSystem.current)
        {
            position = Input.mousePosition
        };

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerData, results);

        foreach (RaycastResult result in results)
        {
            // Returns the first raycast hit in EventSystem order that carries a ListMember.
            if (result.gameObject.GetComponent<ListMember>() != null)
            {
                return result.gameObject.GetComponent<ListMember>();
            }
        }

        return null;
    }
    
    private void restartApplication()
    {
        
    }
}
