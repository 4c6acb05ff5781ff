/*
 * Runs one dragon run, from start to game over, as a scene singleton. A start-game notification
 * calls StartManager, which picks a random level, starts the tube and chrysalis and launches
 * MainLoop. MainLoop fades the dragon in, drives the tutorial steps, turns a held touch into slow
 * motion, ramps the speed and starts the fireball and enemy spawner coroutines. Fireballs and
 * enemies report back through GetCoin, FailCoin and HitEnemy, which adjust the shared spawn ratios
 * and fireball count. The first hit ends the loop, the score is saved and GameOver stops every
 * coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Parse;
using Parse.Unity;
using UnityEngine;

namespace Test
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake; any later GameManager destroys its own GameObject.
        /// </summary>
        private static GameManager instance = null;
        public static GameManager Instance
        {
            get
            {
                return instance;
            }
        }

        [Header("Character customization")]
        public GameObject headDragonObject;
        public GameObject skinDragonObject;
        public GameObject backgroundDragonObject;
        /// <summary>
        /// Indexed by the DragonCharacter value, so it needs an entry up to the highest character
        /// that can be selected.
        /// </summary>
        public DragonCharacterAsset[] dragonCharactersAsset; 
        public enum DragonCharacter
        {
            Dragon1,
            Dragon2,
            Dragon3,
            Dragon4,
            Dragon5,
            Dragon6,
            Dragon7,
            Dragon8,
            Dragon9,
            Dragon10,
            Dragon11,
            Dragon12
        };
        [Serializable]
        public struct DragonCharacterAsset
        {
            public Sprite headSprite;
            public Texture2D skinTexture;
            public Sprite backgroundSprite;
        }
        public DragonCharacter dragonCharacter;

        public bool Playing { get; set; }
        public bool Tutorial { get; set; }
        /// <summary>
        /// Tutorial state polled by MainLoop: 1 shows the first text, 2 spawns a practice fireball,
        /// 3 spawns a practice enemy, 4 makes the next tap end the tutorial, and 0 waits for a
        /// coroutine to set the next step.
        /// </summary>
        private int stepTutorial = 1;

        [Space(2)]
        [Header("Score")]
        public UILabel score;

        [Space(2)]
        [Header("Level configurations")]
        public LevelConfigurations levelConfigutations;
        public int indexLevel;

        [Space(2)]
        [Header("Level parameters")]
        public Vector3 initialCenter;
        public SphereParameter[] sphereParameters;
        public float velCurve;
        public float offsetTime;

        [Space(2)]
        [Header("Spawn elements")]
        public GameObject fireBall;
        public GameObject changeCirclePrefab;
        public GameObject enemyPrefab;
        /// <summary>
        /// Enemy spawn interval limits in seconds: holding a touch lowers _ratioTimeSpawnEnemy by
        /// the damage rate per second down to the min, and releasing raises it by the recovery rate
        /// up to the max.
        /// </summary>
        public float maxSpawnEnemyRatio;
        public float minSpawnEnemyRatio;
        public float recoverySpawnEnemyRatio;
        public float damageSpawnEnemyRatio;
        /// <summary>
        /// Fireball idle-time limits: each collected fireball lowers the idle time by the recovery
        /// amount and each miss raises it by the damage amount, both clamped between min and max.
        /// </summary>
        public float maxSpawnFireballRatio;
        public float minSpawnFireballRatio;
        public float recoverySpawnFireballRatio;
        public float damageSpawnFireballRatio;

        [Header("Ratios")]
        [SerializeField]
        private float _ratioTimeSpawnEnemy;
        [SerializeField]
        private float _ratioIdleTimeSpawnFireball;

        [Header("Background particles")]
        public ParticleSystemScript backgroundParticlesSuccess;
        public ParticleSystemScript backgroundParticlesFail;

        /// <summary>
        /// Starts with an empty handler so GameOver can invoke it when nothing has subscribed.
        /// </summary>
        public static event Action CleanBackgroundDelegate = () => { };

        [Header("Referencias principales")]
        public TubeBuilder tubeBuilder;
        public ChrysalisPlayer chrysalisPlayer;

        [Header("Choque con enemigo")]
        public bool hasHit;
        public bool endingDragon;

        [Header("Prewarm parameter")]
        public float prewarmFactor;
        public AnimationCurve evolutionColorHeadCurve;

        [Header("Tutorial")]
        [SerializeField]
        private TweenPosition boxTutorial;
        [SerializeField]
        private GameObject[] stepsText;

        [Header("Audio clips")]
        public AudioClip dragoonAppears;
        public AudioClip getCoin, failCoin, spawnEnemy, slowMoIn, slowMoOut;
        [SerializeField]
        private AnimationCurve slowDownVelAnim;
        /// <summary>
        /// Target speed; MainLoop copies it into velCurve each frame, at one tenth while a touch is
        /// held.
        /// </summary>
        private float _maxVel;
        /// <summary>
        /// Fireballs of the current wave that are not yet collected or missed; FireBallSpawner
        /// waits for this to reach zero.
        /// </summary>
        private int _currentNumberFireballs;
        private float timer;
        /// <summary>
        /// Tracks slow motion so the in and out sounds play only when the state changes.
        /// </summary>
        private bool slowMo;
        /// <summary>
        /// Keeps the spawner coroutines from starting more than once per run; GameOver clears it.
        /// </summary>
        private bool spawningStuff;

        private Notification OnPlayerDie;

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        private void Awake()
        {
            if(instance != null && instance != this)
            {
                Destroy(this.gameObject);
                return;
            }
            instance = this;
            Playing = false;
            OnPlayerDie = new Notification(NotificationTypes.onplayerdie);
            NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(StartManager),
                NotificationTypes.onstartgame);
            NotificationCenter.defaultCenter.addListener(new OnNotificationDelegate(OnCharacterSelected),
                NotificationTypes.oncharacterselected);
            ChangeCharacter();
            ChangeBackground((int)dragonCharacter);
            // The tutorial runs only when saved data holds 1; WaitForTap stores 0 once the
            // tutorial is finished.
            if(GameDataSingleton.GetInstance.Tutorial == 1)
            {
                Tutorial = true;
            }
            else
            {
                Tutorial = false;
            }
        }

        private void OnCharacterSelected(Notification note)
        {
            ChangeCharacter();
            ChangeBackground((int)dragonCharacter);
        }

        public void SetLevelParameters()
        {
            // Random.Range with int bounds excludes the upper bound, so for a non-empty levelConfs
            // the index is always valid.
            indexLevel = UnityEngine.Random.Range(0, levelConfigutations.levelConfs.Length);
            headDragonObject.SetActive(true);
            ChangeCharacter();
            sphereParameters = levelConfigutations.levelConfs[indexLevel].sphereParameters;
            initialCenter = levelConfigutations.levelConfs[indexLevel].initialCenter;
            offsetTime = levelConfigutations.levelConfs[indexLevel].offsetTime;
        }

        /// <summary>
        /// Handles the start-game notification. The spawn ratios start at their maxima (the slowest
        /// enemy pace and the longest fireball idle), and the fireball count restarts at zero
        /// before MainLoop runs.
        /// </summary>
        public void StartManager(Notification note)
        {
            GameDataSingleton.GetInstance.audioManager.Play(dragoonAppears, Vector2.zero, 0.8f, false);
            Playing = true;
            SetLevelParameters();
            ManagersSingleton.Instance.gameManager = this;
            tubeBuilder.StartManager();
            chrysalisPlayer.StartChrysalis();
            headDragonObject.GetComponent<SpriteRenderer>().color = Color.white;
            hasHit = false;
            endingDragon = false;
            _ratioTimeSpawnEnemy = maxSpawnEnemyRatio;
            _ratioIdleTimeSpawnFireball = maxSpawnFireballRatio;
            _currentNumberFireballs = 0;
            if(Tutorial)
            {
                stepTutorial = 1;
            }
            else
            {
                // Outside the tutorial, the tutorial box tween is switched off.
                boxTutorial.enabled = false;
            }
            StartCoroutine(MainLoop());
        }

        /// <summary>
        /// Waits, then hides the tutorial box at once and moves the tutorial to nextStep, which
        /// MainLoop picks up on its next frame.
        /// </summary>
        private IEnumerator WaitForTutorial(float time, int nextStep)
        {
            yield return new WaitForSeconds(time);
            boxTutorial.delay = 0f;
            boxTutorial.PlayReverse();
            stepTutorial = nextStep;
        }

        /// <summary>
        /// After 1.5 s, shows the box again with the second text for step 2, or the third text for
        /// any other step.
        /// </summary>
        private IEnumerator WaitForNewText(int step)
        {
            yield return new WaitForSeconds(1.5f);
            boxTutorial.PlayForward();
            stepsText[0].SetActive(false);
            if (step == 2)
            {
                stepsText[1].SetActive(true);
                stepsText[2].SetActive(false);
            }
            else
            {
                stepsText[1].SetActive(false);
                stepsText[2].SetActive(true);
            }
        }

        /// <summary>
        /// Slows the dragon during a tutorial prompt, then waits for a touch before restoring the
        /// target speed to 0.5.
        /// </summary>
        private IEnumerator WaitForTap()
        {
            float timeStarted = Time.time;
            float timeTaken = 0.0f;
            while (timeTaken < 2.0f)
            {
                timeTaken = Time.time - timeStarted;
                // Lerps from velCurve toward zero. While no touch is held, MainLoop keeps copying
                // _maxVel back into velCurve, so the cut compounds every frame for the two
                // seconds.
                _maxVel = Mathf.Lerp(velCurve, 0.0f, timeTaken * 0.1f);
                yield return null;
            }
            bool tap = false;
            while(!tap)
            {
                if (Input.touchCount > 0)
                {
                    tap = true;
                    _maxVel = 0.5f;
                }
                yield return null;
            }
            // Only the tap after the enemy step ends the tutorial, storing 0 so later runs skip
            // it.
            if(stepTutorial == 4)
            {
                GameDataSingleton.GetInstance.Tutorial = 0;
                Tutorial = false;
                StartCoroutine(WaitForTutorial(0f, 0));
            }
        }

        /// <summary>
        /// Called when the practice fireball is collected; two seconds later the tutorial moves to
        /// the enemy step.
        /// </summary>
        public void TutorialFireBallPicked()
        {
            StartCoroutine(WaitForTutorial(2f, 3));
        }

        //Just for tutorial
        public void GenerateOneEnemy()
        {
            EnemySpawn(1.5f);
        }

        /// <summary>
        /// Drives one run frame by frame until a hit, then saves the score and ends the game.
        /// </summary>
        private IEnumerator MainLoop()
        {
            _maxVel = 0.5f;
            float warmTime = 0.0f;
            Material bodyMat = GetComponent<MeshRenderer>().material;
            Material headMat = headDragonObject.transform.GetComponent<SpriteRenderer>().material;
            bodyMat.SetFloat("_PercentVisible", 0f);
            headMat.SetFloat("_FactorColor", 0f);
            headMat.SetFloat("_FactorAlpha", 0f);
            while (warmTime < 1.0f)
            {
                velCurve = _maxVel;
                bodyMat.SetFloat("_PercentVisible", warmTime);
                headMat.SetFloat("_FactorColor", evolutionColorHeadCurve.Evaluate(warmTime));
                headMat.SetFloat("_FactorAlpha", warmTime);
                // With velCurve 0.5 and prewarmFactor 1, warmTime grows by 1 per second, so the
                // fade-in takes one second.
                warmTime += (1.0f + prewarmFactor) * velCurve * Time.deltaTime;
                NormalUpdateDragon();
                yield return null;
            }
            bodyMat.SetFloat("_PercentVisible", 0.99f);
            //First step, show the first notification and hide it.
            if (Tutorial && stepTutorial == 1)
            {
                boxTutorial.delay = 5f;
                boxTutorial.PlayForward();
                stepsText[0].SetActive(true);
                stepsText[1].SetActive(false);
                stepsText[2].SetActive(false);
                // The box appears after its 5 s delay; WaitForTutorial hides it and moves to step
                // 2 after 10 s.
                StartCoroutine(WaitForTutorial(10f, 2));
            }
            // Runs until HitEnemy sets hasHit.
            while(!hasHit)
            {
                if (Input.touchCount > 0)
                {
                    if (!slowMo)
                    {
                        GameDataSingleton.GetInstance.audioManager.Play(slowMoIn, Vector2.zero, false);
                        slowMo = true;
                    }
                    // Holding a touch runs the dragon at one tenth speed and shortens the enemy
                    // interval. For example, at a damage rate of 0.5 per second, two seconds of
                    // holding lowers it from 3 to 2 if the minimum allows.
                    velCurve = 0.1f * _maxVel;
                    _ratioTimeSpawnEnemy -= damageSpawnEnemyRatio * Time.deltaTime;
                    _ratioTimeSpawnEnemy = Mathf.Clamp(_ratioTimeSpawnEnemy, 
                        minSpawnEnemyRatio, maxSpawnEnemyRatio);
                }
                else
                {
                    if(slowMo)
                    {
                        GameDataSingleton.GetInstance.audioManager.Play(slowMoOut, Vector2.zero, false);
                        slowMo = false;
                    }
                    velCurve = _maxVel;
                    _ratioTimeSpawnEnemy += recoverySpawnEnemyRatio * Time.deltaTime;
                    _ratioTimeSpawnEnemy = Mathf.Clamp(_ratioTimeSpawnEnemy,
                        minSpawnEnemyRatio, maxSpawnEnemyRatio);
                }
                //Second step.
                if (Tutorial && stepTutorial == 2)
                {
                    FireBallSpawn(1f, 0f);
                    StartCoroutine(WaitForNewText(2));
                    StartCoroutine(WaitForTap());
                    // Setting step 0 keeps this block from repeating; the tutorial resumes when
                    // TutorialFireBallPicked runs.
                    stepTutorial = 0;
                }
                //Third step, it means step 2 of text.
                else if(Tutorial && stepTutorial == 3)
                {
                    GenerateOneEnemy();
                    StartCoroutine(WaitForNewText(3));
                    StartCoroutine(WaitForTap());
                    // Step 4 tells the WaitForTap just started that its tap ends the tutorial.
                    stepTutorial = 4;
                }
                NormalUpdateDragon();
                //IF tutorial, stop updating things, else update
                if(!Tutorial)
                {
                    // Speed grows by 1/24 per second up to 3, so starting from 0.5 it takes 60 s
                    // to reach the cap.
                    _maxVel += (1f / 24f) * Time.deltaTime;
                    _maxVel = Mathf.Clamp(_maxVel, 0.2f, 3f);
                    if(!spawningStuff)
                    {
                        StartCoroutine(FireBallSpawner());
                        StartCoroutine(SpawnEnemy());
                        spawningStuff = true;
                    }
                }
                yield return null;
            }
            // After the hit, waits until endingDragon is set back to false before finishing.
            while (endingDragon)
            {
                yield return null;
            }
            // Must run before GameOver, which resets the score label to 0.
            UpdateScoreAndCoins();
            yield return new WaitForSeconds(4f);
            chrysalisPlayer.gameObject.SetActive(false);
            NotificationCenter.defaultCenter.postNotification(OnPlayerDie);
            GameOver();
        }

        private void UpdateScoreAndCoins()
        {
            // The label text is where the score is kept; int.Parse throws if it does not hold an
            // integer.
            GameDataSingleton.GetInstance.LastGameCurrency = int.Parse(score.text);
            GameDataSingleton.GetInstance.TotalCurrency += int.Parse(score.text);
            GameDataSingleton.GetInstance.LastScore = int.Parse(score.text);
        }

        private void GameOver()
        {
            // Also stops both spawners and MainLoop itself, which is the caller.
            StopAllCoroutines();
            Playing = false;
            spawningStuff = false;
            score.text = "0";
            CleanBackgroundDelegate();
        }

        public void NormalUpdateDragon()
        {
            // Reapplies the selected character's sprite and texture every frame, then rebuilds the
            // tube mesh.
            headDragonObject.GetComponent<SpriteRenderer>().sprite = dragonCharactersAsset[(int)dragonCharacter].headSprite;
            skinDragonObject.GetComponent<MeshRenderer>().material.mainTexture = dragonCharactersAsset[(int)dragonCharacter].skinTexture;
            tubeBuilder.UpdateTube();
        }

        public void ChangeCharacter()
        {
            dragonCharacter = (DragonCharacter)GameDataSingleton.GetInstance.SelectedCharacter;
        }

        public void ChangeBackground(int current)
        {
            backgroundDragonObject.GetComponent<SpriteRenderer>().sprite = 
                dragonCharactersAsset[current].backgroundSprite;
        }

        /// <summary>
        /// Predicts the curve point timeAhead ahead of the head vertex. The path is a chain of
        /// circular arcs, each lasting its sphereParameters time; within the current arc, the angle
        /// simply advances by ori times the remaining time. At the end of an arc, the centre jumps
        /// across the joint by the current plus the next radius, the angle shifts half a turn and
        /// the direction flips, so consecutive circles touch. For example, with centre (0,0), radii
        /// 1 then 2 and angle 0, the new centre is (3,0), and angle 0.5 on it gives (1,0), the same
        /// point. A non-positive timeAhead leaves pos at zero.
        /// </summary>
        void GetPositionInCurve(float timeAhead, out Vector3 pos, out Vector3 center, out float ori)
        {
            float currentTimeAhead = timeAhead;

            float localTime = tubeBuilder.curveManager.vertices[0].localTime;
            float localTimeAcc = tubeBuilder.curveManager.vertices[0].discreteLocalTime;
            float changeTime = tubeBuilder.curveManager.vertices[0].sinceLastChangeTime;
            ori = tubeBuilder.curveManager.vertices[0].orientation;
            center = tubeBuilder.curveManager.vertices[0].center;

            int currentChange = tubeBuilder.curveManager.vertices[0].changeIndex;

            pos = Vector3.zero;
            while (currentTimeAhead > 0.0f)
            {
                float dist = sphereParameters[currentChange].time - changeTime;
                if (dist >= currentTimeAhead)
                {
                    localTime += ori * currentTimeAhead;
                    changeTime += currentTimeAhead;
                    pos = center + MathHelper.Curve(localTime, sphereParameters[currentChange].radius);
                    currentTimeAhead = 0.0f;
                }
                else
                {
                    currentTimeAhead -= (sphereParameters[currentChange].time - changeTime);
                    localTimeAcc += ori * sphereParameters[currentChange].time;
                    center = center + MathHelper.Curve(localTimeAcc, sphereParameters[currentChange].radius)
                        + MathHelper.Curve(localTimeAcc, sphereParameters[(currentChange + 1) % sphereParameters.Length].radius);
                    localTimeAcc -= 0.5f;
                    localTime = localTimeAcc;
                    changeTime = 0f;
                    ori = ori * -1f;
                    currentChange++;
                    // Indices wrap, so the list of arcs repeats.
                    currentChange %= sphereParameters.Length;
                }
            }
            pos.z = 8f;
        }

        void FireBallSpawn(float finalT, float delay)
        {
            Vector3 pos;
            Vector3 center;
            float ori;

            GetPositionInCurve(finalT, out pos, out center, out ori);

            var tempFireBall = Instantiate(fireBall, pos, Quaternion.identity);
            tempFireBall.GetComponent<Fireball>().gameManager = this;
            // The fireball receives the same time ahead that placed it, plus its delay.
            tempFireBall.GetComponent<Fireball>().StartFireBall(finalT, delay);
        }

        void EnemySpawn(float finalT)
        {
            Vector3 pos;
            Vector3 center;
            float originalOri;
            GetPositionInCurve(finalT, out pos, out center, out originalOri);
            var tempEnemy = Instantiate(enemyPrefab, Vector3.zero, Quaternion.identity);
            // The prefab must hold the Enemy on child 0 and its rails on child 1.
            var enemy = tempEnemy.transform.GetChild(0).GetComponent<Enemy>();
            enemy.gameManager = this;
            // 2 * pos - center is pos pushed out by its own offset from the centre.
            enemy.StartEnemy(center, 2.0f * pos - center, finalT);
            //rail
            var rails = tempEnemy.transform.GetChild(1).GetComponent<EnemyRails>();
            rails.GenerateEnemyRails(center, pos, originalOri);
        }

        public void SpawnChangeCircle(Vector3 center)
        {
            // Circles are placed at depth 20.
            center.z = 20f;
            var tempCircle = Instantiate(changeCirclePrefab, center, Quaternion.identity);
            tempCircle.GetComponent<CircleScript>().StartCircle(this);
        }

        public void AddScore(int i)
        {
            GameDataSingleton.GetInstance.audioManager.Play(getCoin, Vector2.zero, false);
            score.text = (int.Parse(score.text) + i).ToString();
        }

        IEnumerator FireBallSpawner()
        {
            while(true)
            {
                float time = 0.0f;
                while(time< _ratioIdleTimeSpawnFireball)
                {
                    time += Time.deltaTime;
                    yield return null;
                }
                while (_currentNumberFireballs > 0)
                {
                    yield return null;
                }
                // Normalises the idle time to 0 at the maximum and 1 at the minimum, then draws r
                // below that bound. At the start the idle time equals the maximum, so r is 0 and
                // the wave is a single fireball. With max 4, min 2 and idle 3, the bound is 0.5,
                // which allows waves up to the 1, 2, 2.1 pattern.
                float r = UnityEngine.Random.Range(0f, (_ratioIdleTimeSpawnFireball - maxSpawnFireballRatio) / (minSpawnFireballRatio - maxSpawnFireballRatio));
                if (r < 0.1f)
                {
                    FireBallSpawn(1f, 0f);
                    // Each branch sets the count to the number just spawned, since GetCoin and
                    // FailCoin each decrement it once.
                    _currentNumberFireballs = 1;
                }
                else if (r < 0.2f)
                {
                    FireBallSpawn(1f, 0f);
                    FireBallSpawn(1.5f, 0f);
                    _currentNumberFireballs = 2;
                }
                else if (r < 0.3f)
                {
                    FireBallSpawn(1f, 0f);
                    FireBallSpawn(1.1f, 0f);
                    FireBallSpawn(1.2f, 0f);
                    FireBallSpawn(1.3f, 0f);
                    _currentNumberFireballs = 4;
                }
                else if (r < 0.4f)
                {
                    FireBallSpawn(1f, 0f);
                    FireBallSpawn(1.5f, 0f);
                    FireBallSpawn(2f, 0f);
                    _currentNumberFireballs = 3;
                }
                else if (r < 0.7f)
                {
                    FireBallSpawn(1f, 0f);
                    FireBallSpawn(2f, 0f);
                    FireBallSpawn(2.1f, 0f);
                    _currentNumberFireballs = 3;
                }
                else
                {
                    FireBallSpawn(1f, 0f);
                    FireBallSpawn(2f, 0f);
                    _currentNumberFireballs = 2;
                }
                yield return null;
            }
        }

        IEnumerator SpawnEnemy()
        {
            while(true)
            {
                // The interval is read at each wait, so a change applies to the next enemy, not
                // the wait already running.
                yield return new WaitForSeconds(_ratioTimeSpawnEnemy);
                GameDataSingleton.GetInstance.audioManager.Play(spawnEnemy, Vector2.zero, false);
                // The faster the target speed, the further along the curve the enemy is placed.
                EnemySpawn(1.5f*_maxVel);
            }
        }

        public void GetCoin()
        {
            AddScore(1);
            backgroundParticlesSuccess.ApplyForcesPoint(headDragonObject.transform.position, Time.deltaTime);
            // A collected fireball shortens the idle time, so later waves come sooner and tend to
            // be larger.
            _ratioIdleTimeSpawnFireball -= recoverySpawnFireballRatio;
            _ratioIdleTimeSpawnFireball = Mathf.Clamp(_ratioIdleTimeSpawnFireball,
                minSpawnFireballRatio, maxSpawnFireballRatio);
            _currentNumberFireballs--;
        }

        public void FailCoin()
        {
            GameDataSingleton.GetInstance.audioManager.Play(failCoin, Vector2.zero, false);
            backgroundParticlesFail.ChangeScale();
            // A miss lengthens the idle time, pushing waves back toward a single fireball.
            _ratioIdleTimeSpawnFireball += damageSpawnFireballRatio;
            _ratioIdleTimeSpawnFireball = Mathf.Clamp(_ratioIdleTimeSpawnFireball,
                minSpawnFireballRatio, maxSpawnFireballRatio);
            _currentNumberFireballs--;
        }

        public void HitEnemy()
        {
            // Only the first hit counts; hasHit ends MainLoop's play loop, and endingDragon holds
            // MainLoop until it is cleared.
            if(!hasHit)
            {
                hasHit = true;
                endingDragon = true;
                chrysalisPlayer.gameObject.SetActive(true);
                chrysalisPlayer.AnimChrysalis();
            }
        }
    }
}
