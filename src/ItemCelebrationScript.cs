using UnityEngine;

[System.Serializable]
public class ItemCelebrationScript : MonoBehaviour
{
    public GameObject[] objects;
    public ParticleSystem[] particleSystemEffects;
    public ParticleEmitter[] particleEmitterEffects;
    public bool isRotationAxes;
    public Vector3 rotationAxes;
    public bool isLoopRotationSpeed;
    public Vector3 loopRotationSpeed;
    public bool isLocalPoint;
    public Vector3 localPoint;
    public bool isMoveSpeed;
    public Vector3 moveSpeed;
    public bool isScale;
    public Vector3 scale;
    public bool isScaleSpeed;
    public Vector3 scaleSpeed;
    public Vector3 forceVector;
    public float hideInSecond = -1;
    public float startParticlesInSecond = -1;
    public float particleDuration = -1;
    public float speedHorizontalBoost = 1f;
    public float speedVerticalBoost = 1f;
    public bool rayUFOAbduction;
    public bool isMegaUFO;
    public bool isTeam;
    public Vector3 teamObjectsOffset;

    [System.NonSerialized]
    public Vector3 velocity;
    [System.NonSerialized]
    public Vector3 lastPosition;
    [System.NonSerialized]
    public Quaternion lastRotation;
    [System.NonSerialized]
    public int playerIndex = -999;
    [System.NonSerialized]
    public bool activated;
    private float timer;
    private bool particlesStarted;

    public virtual void Awake()
    {
        // если сервер
        if (GlobalManager.instance.isDedicated)
        {
            //удалить всех детей объекта
            for (int i = 0; i < transform.childCount; i++)
                Destroy(transform.GetChild(i).gameObject);

            // обнулить массивы
            particleSystemEffects = new ParticleSystem[0];
            // The dedicated server renders nothing, so the children are destroyed and the arrays
            // emptied. Every loop over these arrays then does nothing there.
            particleEmitterEffects = new ParticleEmitter[0];
            objects = new GameObject[0];
        }
    }

    public virtual void StartCelebration(int playerIndex_)
    {
        // что выполняется при активации

        activated = true;
        playerIndex = playerIndex_;
        timer = 0;
        particlesStarted = false;
        velocity = Vector3.zero;

        SyncPositionAndOtherStuff();

        //объекты из массива объектов
        for (int i = 0; i < objects.Length; i++)
            objects[i].SetActive(true);

        //если нет стартовой задержки
        if (startParticlesInSecond == -1)
        {
            //активировать все системы частиц
            for (int i = 0; i < particleSystemEffects.Length; i++)
            {
                particleSystemEffects[i].Clear();
                particleSystemEffects[i].Play();
                // The emission flag is set again because the delayed branch and StopCelebration
                // turn it off, and Play alone doesn't turn it back on.
                particleSystemEffects[i].enableEmission = true;
            }

            //активировать все эмиттеры частиц
            for (int i = 0; i < particleEmitterEffects.Length; i++)
            {
                particleEmitterEffects[i].ClearParticles();
                particleEmitterEffects[i].emit = true;
            }
        }
        //если есть стартовая задержка
        else
        {
            //выключить все системы частиц
            for (int i = 0; i < particleSystemEffects.Length; i++)
            {
                particleSystemEffects[i].Stop();
                particleSystemEffects[i].Clear();
                particleSystemEffects[i].enableEmission = false;
            }

            //деактивировать все эмиттеры частиц
            for (int i = 0; i < particleEmitterEffects.Length; i++)
            {
                particleEmitterEffects[i].emit = false;
                particleEmitterEffects[i].ClearParticles();
            }
        }

        //приподнять превью героя, если режим предсказания
        if (Network.isClient && GameManager.instance != null && GameManager.instance.localPlayerIndex >= 0 && GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec && PredictionManager.instance.usePrediction)
        {
            Vector3 previewPosition = ShopManager.instance.previewHeroObject.transform.position;
            previewPosition.y = ShopManager.instance.previewHeroObject.transform.position.y + 0.02f;
            ShopManager.instance.previewHeroObject.transform.position = previewPosition;
        }
        //приподнять превью героя, если пауза
        else if (GameManager.instance != null && playerIndex == -1 && GameManager.instance.isPaused && ReplayManager.instance.isPlaying == false)
        {
            Vector3 previewPosition = ShopManager.instance.previewHeroObject.transform.position;
            previewPosition.y = ShopManager.instance.previewHeroObject.transform.position.y + 0.02f;
            ShopManager.instance.previewHeroObject.transform.position = previewPosition;
        }

        //для каждого игрока
        for (int i = 0; playerIndex == -1 || i < GameManager.instance.players.Length; i++)
        {
            //если превью или
            if ((playerIndex == -1) ||
                //если в границах количества игроков
                (i >= 0 && i < GameManager.instance.players.Length) &&
                //если режим команды или если номер равен номеру игрока
                (isTeam || i == playerIndex)
                )
                //если превью или игрок существует, не зритель и в команде игрока
                if ((playerIndex == -1) ||
                    (GameManager.instance.players[i].exist && GameManager.instance.players[i].@object != null &&
                    GameManager.instance.players[i].team != Team.Spec &&
                    GameManager.instance.players[playerIndex].team == GameManager.instance.players[i].team))
                    if ((playerIndex == -1 || GameManager.instance.players[i].@object != null))
                    {
                        //получить объект либо превью, либо с индексом игрока
                        GameObject heroObject = null;
                        if (playerIndex == -1)
                            heroObject = ShopManager.instance.previewHeroObject;
                        else
                            heroObject = GameManager.instance.players[i].@object;

                        //получим его модель
                        GameObject heroModelObject = (heroObject.GetComponent(typeof(Hero)) as Hero).heroModelObject;

                        //если режим перезаписи осей
                        if (isRotationAxes)
                        {
                            //установим вращение в осях, сдвинутых на 90 для x и 180 для y
                            Quaternion rotation = heroModelObject.transform.localRotation;
                            rotation.eulerAngles = rotationAxes;
                            heroModelObject.transform.localRotation = rotation;

                            rotation = heroModelObject.transform.localRotation;
                            // Each Euler edit is read back from the Quaternion before the next
                            // one. The final pose is rotationAxes offset by -90 in x and -180 in
                            // y, which matches the default (-90, -180, 0) set in StopCelebration.
                            rotation.eulerAngles = new Vector3(heroModelObject.transform.localRotation.eulerAngles.x - 90, rotation.eulerAngles.y, rotation.eulerAngles.z);
                            heroModelObject.transform.localRotation = rotation;

                            rotation = heroModelObject.transform.localRotation;
                            rotation.eulerAngles = new Vector3(rotation.eulerAngles.x, heroModelObject.transform.localRotation.eulerAngles.y - 180, rotation.eulerAngles.z);
                            heroModelObject.transform.localRotation = rotation;
                        }

                        //если режим локальной точки
                        if (isLocalPoint)
                            heroModelObject.transform.localPosition = localPoint;

                        //если режим скейла
                        if (isScale)
                            heroModelObject.transform.localScale = scale;
                    }

            //если выполняется для превью
            if (playerIndex == -1)
                break;
        }

        //записать
        if (!GlobalManager.instance.isDedicated)
        {
            // This runs for every celebration on a non-dedicated build, player or preview, so
            // ShopManager and its preview hero must exist on every client.
            velocity = ShopManager.instance.previewHeroObject.GetComponent<Rigidbody>().velocity;
            // These seed the first Move call. Without them Move would teleport the preview back to
            // a stale lastPosition and lastRotation.
            lastPosition = ShopManager.instance.previewHeroObject.transform.position;
            lastRotation = ShopManager.instance.previewHeroObject.transform.rotation;
        }

        //если режим предсказания
        if (Network.isClient && GameManager.instance != null && GameManager.instance.localPlayerIndex >= 0 && GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec && PredictionManager.instance.usePrediction)
        {
            //остановить эффекты, чтобы позже запустить синхронно

            //для каждого эмиттера эффекта
            for (int i = 0; i < particleSystemEffects.Length; i++)
                particleSystemEffects[i].Pause();

            //для каждого эмиттера частиц
            for (int i = 0; i < particleEmitterEffects.Length; i++)
                particleEmitterEffects[i].enabled = false;
        }
    }

    public virtual void StopCelebration()
    {
        //что выполняется при деактивации
        activated = false;

        //для каждого объекта из масиива объектов
        for (int i = 0; i < objects.Length; i++)
            objects[i].SetActive(false);

        //для каждого эмиттера эффекта
        for (int i = 0; i < particleSystemEffects.Length; i++)
        {
            particleSystemEffects[i].Stop();
            particleSystemEffects[i].Clear();
            particleSystemEffects[i].enableEmission = false;
        }

        //для каждого излучателя частиц
        for (int i = 0; i < particleEmitterEffects.Length; i++)
        {
            particleEmitterEffects[i].emit = false;
            particleEmitterEffects[i].ClearParticles();
        }

        //для каждого игрока
        for (int i = 0; playerIndex == -1 || i < GameManager.instance.players.Length; i++)
        {
            //если превью или
            if ((playerIndex == -1) ||
                //если в границах количества игроков
                (i >= 0 && i < GameManager.instance.players.Length))
                //если превью или игрок существует и не зритель
                if ((playerIndex == -1) ||
                    (GameManager.instance.players[i].exist && GameManager.instance.players[i].@object != null &&
                    GameManager.instance.players[i].team != Team.Spec))
                    if ((playerIndex == -1 || GameManager.instance.players[i].@object != null))
                    {
                        //получить объект либо превью, либо с индексом игрока
                        GameObject heroObject = null;
                        if (playerIndex == -1)
                            heroObject = ShopManager.instance.previewHeroObject;
                        else
                            heroObject = GameManager.instance.players[i].@object;

                        //получим его модель
                        GameObject heroModelObject = (heroObject.GetComponent(typeof(Hero)) as Hero).heroModelObject;

                        //установим вращение в оригинальных осях
                        Quaternion rotation = heroModelObject.transform.localRotation;
                        // These are the resting pose, position and scale the model returns to.
                        // They must match what the hero uses when no celebration is active.
                        rotation.eulerAngles = new Vector3(-90, -180, 0);
                        heroModelObject.transform.localRotation = rotation;

                        //установим позицию в оригинальных значениях
                        heroModelObject.transform.localPosition = new Vector3(0, StaticVariables.heroModelY, 0);

                        //установим скейл в оригинальных значениях
                        heroModelObject.transform.localScale = new Vector3(1, 1, 1);
                    }

            //если выполняется для превью
            if (playerIndex == -1)
                return;
        }
    }

    //основной код

    //выполняется каждый кадр после всех Update()
    public virtual void LateUpdate()
    {
        if (activated)
        {
            //обновить позицию, так как она может поменяться в процессе выполнения украшения
            SyncPositionAndOtherStuff();

            //если существует менеджер игры и это не превью
            if (GameManager.instance != null && playerIndex != -1)
                //если не после гола и не после игры или проигрывается реплей
                if ((GameManager.instance.isAfterGoal == false && GameManager.instance.isAfterGame == false) || (ReplayAGManager.instance != null && ReplayAGManager.instance.isPlaying))
                    //остановить
                    StopCelebration();
        }
    }

    //Update is called once per frame
    public virtual void Update()
    {
        if (activated)
        {
            //если режим предсказания
            if (Network.isClient && GameManager.instance != null && GameManager.instance.localPlayerIndex >= 0 && GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec && PredictionManager.instance.usePrediction)
            {
                //для превью
                if (playerIndex == -1)
                {
                    //обновить переменную синхронизации
                    if (ShopManager.instance.velocitySync == true)
                    {
                        // The velocity handed over through ShopManager is used once, then the flag
                        // is cleared so later frames keep the simulated velocity.
                        velocity = ShopManager.instance.velocityToSync;
                        ShopManager.instance.velocitySync = false;
                    }

                    //применить скорость передвижения при движении превью
                    Move(StaticVariables.delta, PredictionManager.instance.normalFixedDeltaTime);
                }
            }
            //если не предсказание
            else
            {
                //симуляция превью, если пауза
                if (GameManager.instance != null && playerIndex == -1 && GameManager.instance.isPaused && ReplayManager.instance.isPlaying == false)
                {
                    //при первом срабатывании после паузы обновить скорость передвижения
                    if (ShopManager.instance.velocitySync == true)
                    {
                        // This is read only on the first paused frame. After that Move carries the
                        // velocity forward on its own while physics is paused.
                        velocity = ShopManager.instance.previewHeroObject.GetComponent<Rigidbody>().velocity;
                        ShopManager.instance.velocitySync = false;
                    }

                    //применить скорость передвижения при движении превью
                    Move(StaticVariables.delta, PredictionManager.instance.normalFixedDeltaTime);

                    //симулировать каждый эмиттер эффекта
                    for (int i = 0; i < particleSystemEffects.Length; i++)
                        if (particleSystemEffects[i].isPlaying)
                        {
                            //продвинуть симуляцию на дельту и продолжить проигрывание
                            particleSystemEffects[i].Simulate(StaticVariables.delta, true, false);
                            // Simulate with restart off advances from the current state, and Play
                            // resumes, because a paused game doesn't advance particles by itself.
                            particleSystemEffects[i].Play();
                        }

                    //для каждого излучателя частиц эффекта
                    for (int i = 0; i < particleEmitterEffects.Length; i++)
                        particleEmitterEffects[i].Simulate(StaticVariables.delta);
                }
            }

            //запретить горизонтальное передвижение превью
            if (playerIndex == -1)
            {
                // x and z are zeroed in the Rigidbody so the preview only moves up and down.
                Vector3 previewVelocity = ShopManager.instance.previewHeroObject.GetComponent<Rigidbody>().velocity;
                previewVelocity.x = 0;
                ShopManager.instance.previewHeroObject.GetComponent<Rigidbody>().velocity = previewVelocity;
                previewVelocity = ShopManager.instance.previewHeroObject.GetComponent<Rigidbody>().velocity;
                previewVelocity.z = 0;
                ShopManager.instance.previewHeroObject.GetComponent<Rigidbody>().velocity = previewVelocity;
            }

            //обновить таймер, если его значение больше или равно 0
            if (timer >= 0)
                //для превью
                if (playerIndex == -1)
                    timer += StaticVariables.delta;
                //для игрока
                else
                    timer += StaticVariables.UnscaledDeltaTimeOrPause();

            //если проигрывается реплей
            if (playerIndex != -1 && ReplayManager.instance.isPlaying)
            {
                //если реплей на паузе или пауза игры
                if (ReplayManager.instance.isPaused || GameManager.instance.isPaused)
                {
                    //симулировать каждый эмиттер эффекта
                    for (int i = 0; i < particleSystemEffects.Length; i++)
                        if (particleSystemEffects[i].isPlaying)
                        {
                            //откатить симуляцию на дельту и продолжить проигрывание
                            particleSystemEffects[i].Simulate(-StaticVariables.delta, true, false);
                            particleSystemEffects[i].Play();
                        }

                    //для каждого излучателя частиц эффекта
                    for (int i = 0; i < particleEmitterEffects.Length; i++)
                        particleEmitterEffects[i].Simulate(-StaticVariables.delta);

                    timer += -StaticVariables.delta;
                }
                //если реплей медленнее чем на 1 скорости
                else if (ReplayManager.instance.playingSpeed < 1f)
                {
                    //симулировать каждый эмиттер эффекта
                    for (int i = 0; i < particleSystemEffects.Length; i++)
                        if (particleSystemEffects[i].isPlaying)
                        {
                            //откатить лишнюю часть симуляции и продолжить проигрывание
                            particleSystemEffects[i].Simulate(-StaticVariables.delta * (1 - ReplayManager.instance.playingSpeed), true, false);
                            particleSystemEffects[i].Play();
                        }

                    //для каждого излучателя частиц эффекта
                    for (int i = 0; i < particleEmitterEffects.Length; i++)
                        particleEmitterEffects[i].Simulate(-StaticVariables.delta * (1 - ReplayManager.instance.playingSpeed));

                    timer += -StaticVariables.delta * (1 - ReplayManager.instance.playingSpeed);
                }
                //если реплей быстрее чем на 1 скорости
                else if (ReplayManager.instance.playingSpeed > 1f)
                {
                    //симулировать каждый эмиттер эффекта
                    for (int i = 0; i < particleSystemEffects.Length; i++)
                        if (particleSystemEffects[i].isPlaying)
                        {
                            //досимулировать недостающую часть и продолжить проигрывание
                            particleSystemEffects[i].Simulate(StaticVariables.delta * (ReplayManager.instance.playingSpeed - 1), true, false);
                            particleSystemEffects[i].Play();
                        }

                    //для каждого излучателя частиц эффекта
                    for (int i = 0; i < particleEmitterEffects.Length; i++)
                        particleEmitterEffects[i].Simulate(StaticVariables.delta * (ReplayManager.instance.playingSpeed - 1));

                    timer += StaticVariables.delta * (ReplayManager.instance.playingSpeed - 1);
                }
            }
        }
    }

    //synchronize at FixedUpdate
    public virtual void FixedUpdate()
    {
        if (activated)
        {
            //если нет менеджера предсказания или выполняется несимулированный FixedUpdate
            if (!PredictionManager.instance || PredictionManager.instance.executeNonSimulatedFixedUpdate == true)
                //если режим предсказания
                if (Network.isClient && GameManager.instance != null && GameManager.instance.localPlayerIndex >= 0 && GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec && PredictionManager.instance.usePrediction)
                {
                    //переменная для эффектов на дельту
                    float delta;
                    if (playerIndex == -1)
                        delta = StaticVariables.delta;
                    else
                        delta = StaticVariables.UnscaledDeltaTimeOrPause();


                    //моделируем частицы
                    for (int i = 0; i < particleSystemEffects.Length; i++)
                    {
                        //пауза перед симуляцией
                        particleSystemEffects[i].Pause();

                        //применить симуляцию параметром на дельту
                        particleSystemEffects[i].Simulate(delta, true, false);

                        //снова поставить на паузу
                        particleSystemEffects[i].Pause();
                    }

                    //моделируем эмиттеры частиц
                    for (int i = 0; i < particleEmitterEffects.Length; i++)
                    {
                        //применим симуляцию параметром на дельту
                        particleEmitterEffects[i].enabled = true;
                        particleEmitterEffects[i].Simulate(delta);
                        particleEmitterEffects[i].enabled = false;
                    }
                }

            //для каждого игрока
            for (int i = 0; playerIndex == -1 || i < GameManager.instance.players.Length; i++)
            {
                //если превью или
                if ((playerIndex == -1) ||
                    //если в границах количества игроков
                    (i >= 0 && i < GameManager.instance.players.Length) &&
                    //если режим команды или если номер равен номеру игрока
                    (isTeam || i == playerIndex)
                    )
                    //если превью или игрок существует, не зритель и в команде игрока
                    if ((playerIndex == -1) ||
                        (GameManager.instance.players[i].exist && GameManager.instance.players[i].@object != null &&
                        GameManager.instance.players[i].team != Team.Spec && GameManager.instance.players[playerIndex].team == GameManager.instance.players[i].team))
                        if ((playerIndex == -1 || GameManager.instance.players[i].@object != null))
                        {
                            //получить объект либо превью, либо с индексом игрока
                            GameObject heroObject = null;
                            if (playerIndex == -1)
                                heroObject = ShopManager.instance.previewHeroObject;
                            else
                                heroObject = GameManager.instance.players[i].@object;

                            //если существует риджидбоди на герое
                            if (heroObject.GetComponent<Rigidbody>() != null)
                            {
                                //приложить ускорение
                                heroObject.GetComponent<Rigidbody>().AddForce(forceVector, ForceMode.Acceleration);
                            }

                            //если существует скрипт контроля героя
                            if (heroObject.GetComponent<HeroController>() != null)
                            {
                                //установить ускорения героя
                                heroObject.GetComponent<HeroController>().celebrationHorizontalBoost = speedHorizontalBoost;
                                heroObject.GetComponent<HeroController>().celebrationVerticalBoost = speedVerticalBoost;
                            }

                            //если режим луча НЛО
                            if (rayUFOAbduction && playerIndex != -1)
                            {
                                //если герой не ниже -10
                                if (heroObject.transform.position.y > -10f)
                                {
                                    //если существует менеджер игры
                                    if (GameManager.instance != null)
                                    {
                                        //получить игроков
                                        CPlayer[] players = GameManager.instance.players;

                                        //дистанция
                                        float distance = 1.5f;
                                        // The pull radius is measured on the horizontal plane
                                        // only: 1.5 normally, 4 for the mega version.
                                        if (isMegaUFO)
                                            distance = 4f;

                                        //проход по всем игрокам в массиве игроков
                                        for (int j = 0; j < GameManager.instance.players.Length; j++)
                                            //если игрок существует и это не сам герой
                                            if (players[j].exist && players[j].@object != null && players[j].@object != heroObject)
                                                //если расстояние по горизонтали меньше дистанции
                                                if (Vector2.Distance(new Vector2(players[j].@object.transform.position.x, players[j].@object.transform.position.z), new Vector2(heroObject.transform.position.x, heroObject.transform.position.z)) < distance)
                                                    //если существует риджидбоди на обоих
                                                    if (players[j].@object.GetComponent<Rigidbody>() != null && heroObject.GetComponent<Rigidbody>() != null)
                                                    {
                                                        //переменная для скорости по игреку
                                                        var velocityY = heroObject.GetComponent<Rigidbody>().velocity.y;

                                                        //передать скорость по игреку игроку
                                                        Vector3 playerVelocity = players[j].@object.GetComponent<Rigidbody>().velocity;
                                                        // Only the vertical speed is copied, so caught
                                                        // players and balls rise and fall with the hero
                                                        // while keeping their own horizontal motion.
                                                        playerVelocity.y = velocityY;
                                                        players[j].@object.GetComponent<Rigidbody>().velocity = playerVelocity;

                                                        //выдать ачивку, если ещё не выдана и это не реплей
                                                        if (!GameManager.instance.abductionAchDone && !ReplayManager.instance.isPlaying)
                                                        {
                                                            GlobalManager.instance.SetAchievement("ACH_ABDUCTION");

                                                            // This flag limits the achievement to one award per
                                                            // GameManager instance.
                                                            GameManager.instance.abductionAchDone = true;
                                                        }
                                                    }

                                        //проход по всем шарам
                                        for (int j = 0; j < StaticVariables.ballObjectsMax; j++)
                                            //если существует шар
                                            if (GameManager.instance.ballObjects[j].ballObject != null)
                                                //если расстояние по горизонтали меньше дистанции
                                                if (Vector2.Distance(new Vector2(GameManager.instance.ballObjects[j].ballObject.transform.position.x, GameManager.instance.ballObjects[j].ballObject.transform.position.z), new Vector2(heroObject.transform.position.x, heroObject.transform.position.z)) < distance)
                                                    //если существует риджидбоди на обоих
                                                    if (GameManager.instance.ballObjects[j].ballObject.GetComponent<Rigidbody>() != null && heroObject.GetComponent<Rigidbody>() != null)
                                                    {
                                                        //переменная для скорости по игреку
                                                        var velocityY = heroObject.GetComponent<Rigidbody>().velocity.y;

                                                        //передать скорость по игреку шару
                                                        Vector3 ballVelocity = GameManager.instance.ballObjects[j].ballObject.GetComponent<Rigidbody>().velocity;
                                                        ballVelocity.y = velocityY;
                                                        GameManager.instance.ballObjects[j].ballObject.GetComponent<Rigidbody>().velocity = ballVelocity;
                                                    }
                                    }
                                }
                            }
                        }

                //если выполняется для превью
                if (playerIndex == -1)
                    break;
            }

            //если существует менеджер игры и уже не после гола и не после игры
            if (GameManager.instance != null && playerIndex != -1 && GameManager.instance.isAfterGoal == false && GameManager.instance.isAfterGame == false)
            {
                //остановить
                StopCelebration();
            }
        }
    }

    //синхронизирует позицию эффекта и анимирует модели героев
    public virtual void SyncPositionAndOtherStuff()
    {
        //дельта
        var delta = 0f;
        
        //для превью
        if (playerIndex == -1)
            delta = StaticVariables.delta;
        //для игрока
        else
        {
            delta = StaticVariables.UnscaledDeltaTimeOrPause();

            //синхронизировать скорость
            if (ReplayManager.instance.isPlaying)
                if (ReplayManager.instance.isPaused || GameManager.instance.isPaused)
                    delta = 0;
                else
                    delta *= ReplayManager.instance.playingSpeed;
        }

        //дл каждого игрока
        for (int i = 0; playerIndex == -1 || i < GameManager.instance.players.Length; i++)
        {
            //если превью или
            if ((playerIndex == -1) ||
                //если в границах количества игроков
                (i >= 0 && i < GameManager.instance.players.Length) &&
                //если режим команды или если номер равен номеру игрока
                (isTeam || i == playerIndex)
                )
            {
                //если превью или игрок существует, не зритель и в команде игрока
                if ((playerIndex == -1) ||
                    (GameManager.instance.players[i].exist && GameManager.instance.players[i].@object != null &&
                    GameManager.instance.players[i].team != Team.Spec && GameManager.instance.players[playerIndex].team == GameManager.instance.players[i].team))
                    if ((playerIndex == -1 || GameManager.instance.players[i].@object != null))
                    {
                        //получить объект либо превью, либо с индексом игрока
                        GameObject heroObject = null;
                        if (playerIndex == -1)
                            heroObject = ShopManager.instance.previewHeroObject;
                        else
                            heroObject = GameManager.instance.players[i].@object;


                        //если режим команды и не превью, сбросить трансформ, иначе - следовать за героем
                        if (isTeam && playerIndex != -1)
                        {
                            transform.position = Vector3.zero;
                            transform.rotation = Quaternion.identity;
                        }
                        else
                        {
                            //синхронизировать позицию и вращение с игроком
                            transform.position = heroObject.transform.position;
                            transform.rotation = heroObject.transform.rotation;
                        }

                        //получим его модель
                        GameObject heroModelObject = (heroObject.GetComponent(typeof(Hero)) as Hero).heroModelObject;

                        //если режим петли вращения в оси
                        if (isLoopRotationSpeed)
                            heroModelObject.transform.Rotate(new Vector3(loopRotationSpeed.x * delta, loopRotationSpeed.y * delta, loopRotationSpeed.z * delta));

                        //если режим перемещения локальной позиции
                        if (isMoveSpeed)
                            heroModelObject.transform.localPosition = heroModelObject.transform.localPosition + moveSpeed * delta;

                        //если режим скорости скейла
                        if (isScaleSpeed)
                            heroModelObject.transform.localScale = heroModelObject.transform.localScale + scaleSpeed * delta;

                        //если режим скрытия объкета в этом эффекте
                        if (hideInSecond != -1)
                            if (timer >= hideInSecond)
                                //установить скейл почти в 0, чтобы спрятать объект
                                heroModelObject.transform.localScale = new Vector3(0.00001f, 0.00001f, 0.00001f);


                        //если превью или игрок равен себе
                        if ((playerIndex == -1) || (playerIndex == i))
                        {
                            //если частицы ещё не запущены
                            if (particlesStarted == false)
                                //если пришло время старта частиц
                                if (timer >= startParticlesInSecond)
                                {
                                    particlesStarted = true;

                                    //активировать все системы частиц
                                    for (int j = 0; j < particleSystemEffects.Length; j++)
                                    {
                                        particleSystemEffects[j].Clear();
                                        particleSystemEffects[j].Play();
                                        particleSystemEffects[j].enableEmission = true;
                                    }

                                    //активировать все эмиттеры частиц
                                    for (int j = 0; j < particleEmitterEffects.Length; j++)
                                    {
                                        particleEmitterEffects[j].ClearParticles();
                                        particleEmitterEffects[j].emit = true;
                                    }
                                }

                            //если режим дюрации частиц
                            if (particleDuration != -1)
                                if (
                                    //если нет старт частиц (частицы стартуют сразу) и таймер больше дюрации частиц
                                    (startParticlesInSecond == -1 && timer >= particleDuration) ||
                                    //если первый параметр больше 0 (есть старт частиц) и таймер больше старта частиц + дюрация
                                    (startParticlesInSecond >= 0 && timer >= startParticlesInSecond + particleDuration)
                                   )
                                {
                                    //выключить все системы частиц
                                    for (int j = 0; j < particleSystemEffects.Length; j++)
                                    {
                                        particleSystemEffects[j].Stop();
                                        particleSystemEffects[j].Clear();
                                    }

                                    //выключить все эмиттеры частиц
                                    for (int j = 0; j < particleEmitterEffects.Length; j++)
                                    {
                                        particleEmitterEffects[j].emit = false;
                                        particleEmitterEffects[j].ClearParticles();
                                    }
                                }

                            //если режим команды
                            if (isTeam)
                            {
                                //если выполняется в превью режиме
                                if (playerIndex == -1)
                                {
                                    //расставить объекты в ряд
                                    for (int j = 1; j < objects.Length; j++)
                                        objects[j].transform.position = objects[0].transform.position + new Vector3(-5f + (j * 2f), 0, -3f);
                                }
                                //если существует менеджер игры
                                else if (GameManager.instance != null)
                                {
                                    int objectsCount = 0;
                                    // Slot 0 is kept for the celebrating player, so teammates fill
                                    // slots from 1. The count starts at 1 so the loop that hides
                                    // unused objects skips slot 0.
                                    objectsCount++;

                                    //обработать всех
                                    for (int j = 0; j < GameManager.instance.players.Length; j++)
                                    {
                                        //если существует игрок с индексом синхронизации и текущий игрок тоже существует
                                        if (GameManager.instance.players[playerIndex].exist && GameManager.instance.players[j].exist)
                                            //если команда игрока с индексом синхронизации равна команде текущего игрока
                                            if (GameManager.instance.players[playerIndex].team == GameManager.instance.players[j].team)
                                            {
                                                int objectsIndex = objectsCount;

                                                //если индекс игрока равен индексу текущего игрока, то обнулить индекс объекта
                                                if (playerIndex == j)
                                                    objectsIndex = 0;

                                                //если меньше
                                                if (objectsIndex < objects.Length && GameManager.instance.players[j].@object != null)
                                                {
                                                    //установить позицию объекта
                                                    objects[objectsIndex].transform.position = GameManager.instance.players[j].@object.transform.position + teamObjectsOffset;

                                                    //установить вращение объекта
                                                    objects[objectsIndex].transform.rotation = GameManager.instance.players[j].@object.transform.rotation;
                                                }
                                                else
                                                {
                                                    //прервать цикл
                                                    break;
                                                }

                                                //объект с индексом 0 занят самим игроком, поэтому счетчик не увеличивается
                                                if (playerIndex != j)
                                                    objectsCount++;
                                            }
                                    }

                                    //скрыть оставшиеся объекты
                                    for (int j = objectsCount; j < objects.Length; j++)
                                        objects[j].SetActive(false);
                                }
                            }
                        }
                    }
            }

            //если выполняется для превью
            if (playerIndex == -1)
                break;
        }
    }

    //move
    public virtual void Move(float delta, float timeStep)
    {
        //передать в переменную
        float newDelta = 0;

        //переменная под таймстеп
        float updateDelta;
        updateDelta = default(float);

        //сопротивление воздуха
        float drag = 0;

        //вернуть превью в последнюю позицию
        ShopManager.instance.previewHeroObject.transform.position = lastPosition;
        ShopManager.instance.previewHeroObject.transform.rotation = lastRotation;

        //в то время как значение меньше дельта
        while (newDelta < delta)
        {
            updateDelta = timeStep;
            // The last sub-step is cut to the remainder so the steps add up to delta exactly. For
            // example, delta 0.05 with timeStep 0.02 runs steps of 0.02, 0.02 and 0.01.
            if (delta - newDelta < timeStep)
                updateDelta = delta - newDelta;

            //обновить значения передвижения
            velocity -= velocity * drag * updateDelta;
            velocity.y += Physics.gravity.y * updateDelta;
            velocity += forceVector * updateDelta;

            //переместить вперед и отразить от препятствия
            MoveForward(velocity.normalized, velocity.magnitude * updateDelta);

            //обновить значение шага
            newDelta += updateDelta;
        }

        //записать позицию и поворот
        lastPosition = ShopManager.instance.previewHeroObject.transform.position;
        lastRotation = ShopManager.instance.previewHeroObject.transform.rotation;
    }

    //переместить вперед
    public virtual void MoveForward(Vector3 direction, float distance)
    {
        RaycastHit[] hits = null;

        float extraDist = 0.01f;
        bool hitSomething = false;

        Vector3 changedNormal;
        changedNormal = default(Vector3);

        float hitMag;
        hitMag = default(float);
        float hitPlaneAngleCos = 0;

        //отойти назад на небольшой запас
        ShopManager.instance.previewHeroObject.transform.position = ShopManager.instance.previewHeroObject.transform.position - direction * extraDist;

        //найти все столкновения на пути
        hits = ShopManager.instance.previewHeroObject.GetComponent<Rigidbody>().SweepTestAll(direction, distance + extraDist);

        //для каждого столкновения
        for (int i = 0; i < hits.Length; i++)
        {
            //суммировать нормали и запомнить расстояние
            changedNormal += hits[i].normal;
            // Only the distance of the last hit in the array is kept, and movement stops there
            // while the normals of all hits are summed for the reflection.
            hitMag = hits[i].distance;
            hitSomething = true;
        }

        //если было столкновение
        if (hitSomething)
        {
            //переместиться до точки столкновения
            ShopManager.instance.previewHeroObject.transform.position = ShopManager.instance.previewHeroObject.transform.position + direction * (hitMag - 0.001f);

            //отразить по нормали
            velocity = Vector3.Reflect(velocity, changedNormal.normalized);

            //применить сопротивление
            velocity *= hitPlaneAngleCos;
        }
        //в противном случае
        else
        {
            //переместиться на всю дистанцию
            ShopManager.instance.previewHeroObject.transform.position = ShopManager.instance.previewHeroObject.transform.position + direction * distance;

            //вернуть запас
            ShopManager.instance.previewHeroObject.transform.position = ShopManager.instance.previewHeroObject.transform.position + direction * extraDist;
        }
    }
}
