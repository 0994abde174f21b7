/*
 * Builds the demo game's levels in code. Register hands Application one builder per level name,
 * and Build creates the camera, sound and UI objects, the cylinder and platform, the location
 * roots, the props, the player and the dev objects. Along the way, BuildPrefabs puts the bullet,
 * enemy, interlocutor, effects, dialogues and each location's physics root into Resources under
 * string keys. Build's order matters: the alarm clip must exist before BuildPrefabs makes the
 * alarm signs, and the bullet must be in Resources before BuildPlayer loads it. Objects find each
 * other by name, so the sound children and the strings given to LevelAnim and to dialogues must
 * match.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.AI;
using Assets.Scripts.Character;
using Assets.Scripts.CharState;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Does the host's part that scene and prefab assets do in the editor: builds the demo scene and
    /// its prefabs with the classes from src/, their serialized fields set as the inspector would.
    /// The art is blank placeholders. "Test" is the same scene with TestLevelSwitcher in place of
    /// LocationEnabler.
    /// </summary>
    public static class DemoScene
    {
        /// <summary>
        /// Shared by the cylinder radius, the platform's X scale and each location's ground, so
        /// that one circumference equals one platform length.
        /// </summary>
        public const float PlatformLength = 60f;
        /// <summary>
        /// Order matters: the first entry is the start location in "Main", and each location's next
        /// one is the following entry, wrapping from the last back to the first.
        /// </summary>
        public static readonly string[] Locations = { "lighthouse_1", "lighthouse_2" };

        /// <summary>
        /// Six states, including Ladder; the enemy's list in BuildPrefabs has the first five only,
        /// so enemies get no ladder mesh.
        /// </summary>
        private static readonly CharacterState[] _playerStates =
        {
            CharacterState.Idle, CharacterState.Run, CharacterState.Shoot, CharacterState.Sit,
            CharacterState.SitShoot, CharacterState.Ladder,
        };

        /// <summary>
        /// Shared by every AlarmSign built; it is set again at the start of each Build, before
        /// BuildPrefabs reads its name.
        /// </summary>
        private static AnimationClip _alarmClip;

        /// <summary>
        /// Only registers the builders; nothing is created until a level is loaded, as Program does
        /// right after calling this.
        /// </summary>
        public static void Register()
        {
            Application.AddLevel("Main", () => Build(false));
            Application.AddLevel("Test", () => Build(true));
        }

        /// <summary>
        /// SetParent with false keeps the new object's local values, so position is always local to
        /// the parent, or world when there is no parent.
        /// </summary>
        private static GameObject Make(string name, GameObject parent, Vector3 position)
        {
            var go = new GameObject { name = name };
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            go.transform.localPosition = position;
            return go;
        }

        private static GameObject Make(string name, GameObject parent = null)
        {
            return Make(name, parent, Vector3.zero);
        }

        private static BoxCollider Box(GameObject go, Vector3 size, bool isTrigger)
        {
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = isTrigger;
            return box;
        }

        /// <summary>
        /// The Ground layer is the one the character controllers' obstacle mask holds, so these
        /// boxes are what characters stand on and bump into.
        /// </summary>
        private static GameObject Solid(string name, GameObject parent, Vector3 position, Vector3 size)
        {
            GameObject go = Make(name, parent, position);
            go.layer = LayerMask.NameToLayer(Layers.Ground);
            Box(go, size, false);
            return go;
        }

        /// <summary>
        /// A two-second clip asset whose curve carries a piece's verticalPosition from one height to
        /// the other.
        /// </summary>
        private static void AddVerticalClip(string name, float from, float to)
        {
            // The curve spans the clip's full length, so halfway through, at one second, Landing
            // writes 10 and TakeOff writes 10 as well.
            var clip = new AnimationClip { name = name, length = 2f };
            // The empty path binds the curve to the VerticalAnimation on the animated object
            // itself.
            clip.SetCurve("", typeof(VerticalAnimation), "verticalPosition", AnimationCurve.Linear(0f, from, clip.length, to));
            // Stored under the bare name, so it is looked up as "Landing" or "TakeOff", with no
            // folder prefix.
            Resources.Add(name, clip);
        }

        private static void Build(bool test)
        {
            // Keeps enemy bullets from colliding with enemies.
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer(Layers.EnemyBullet), LayerMask.NameToLayer(Layers.Enemy));
            // Must be set before BuildPrefabs, because Sign reads _alarmClip.name when it adds the
            // clip.
            _alarmClip = new AnimationClip { name = "alarm", length = 0.5f };
            AddVerticalClip("Landing", 20f, 0f);
            AddVerticalClip("TakeOff", 0f, 20f);

            GameObject camera = Make("Main Camera", null, new Vector3(0f, 5f, 25f));
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            CameraFollow follow = camera.AddComponent<CameraFollow>();
            follow.camDist = 25f;
            follow.camHeight = 5f;
            follow.camTargetOffset = 1f;

            BuildSound();
            BuildUI();

            GameObject cylinder = Make("Cylinder");
            cylinder.AddComponent<CyllinderSetup>()
                .Set("_center", Make("Center", cylinder).transform)
                .Set("_startPoint", Make("Start", cylinder, new Vector3(PlatformLength / (2f * Mathf.PI), 0f, 0f)).transform);
            cylinder.transform.Find("Center").gameObject.AddComponent<DebugGizmos>();
            GameObject level = Make("Level");
            GameObject platform = Make("Platform", level);
            platform.transform.localScale = new Vector3(PlatformLength, 1f, 1f);
            // LevelSetup gets the stretched platform and the cylinder's setup, linking the flat
            // length to the round one.
            level.AddComponent<LevelSetup>().Set("Platform", platform.transform).Set("Cyllinder", cylinder.GetComponent<CyllinderSetup>());

            // Must run before BuildPlayer, which loads "Prefabs/Bullet" from Resources and would
            // get nothing earlier.
            BuildPrefabs();
            GameObject locations = Make("Locations");
            if (!test)
            {
                // Only "Main" gets an enabler, started at the first location; "Test" relies on the
                // locations being active and on TestLevelSwitcher.
                locations.AddComponent<LocationEnabler>().StartLocation = Locations[0];
            }
            for (int i = 0; i < Locations.Length; i++)
            {
                GameObject location = Make(Locations[i], locations);
                location.tag = Tags.Scene;
                // The theme names "Music_1" and "Music_2" match AudioSource children that
                // BuildSound creates; the index is one-based.
                location.AddComponent<LevelAnim>().Set("_musicTheme", "Music_" + (i + 1));
                for (int piece = 0; piece < 3; piece++)
                {
                    // Three pieces 120° apart on a circle of radius 10: Piece0 at (0, 0, 10),
                    // Piece1 at about (8.66, 0, -5) and Piece2 at about (-8.66, 0, -5).
                    float angle = piece * 2f * Mathf.PI / 3f;
                    Make("Piece" + piece, location, new Vector3(10f * Mathf.Sin(angle), 0f, 10f * Mathf.Cos(angle))).AddComponent<MeshRenderer>();
                }
                // In "Main", every location starts inactive; in "Test", all of them start active.
                location.SetActive(test);
            }

            GameObject billboard = Make("Billboard", null, new Vector3(0f, 3f, 12f));
            billboard.AddComponent<Billboard>();
            GameObject flare = Make("PoliceFlare", null, new Vector3(3f, 2f, 11f));
            flare.AddComponent<PoliceFlare>().flare = flare.AddComponent<LensFlare>();
            GameObject sign = Make("Sign", null, new Vector3(-3f, 2f, 11f));
            TextAlphaMapping alpha = sign.AddComponent<TextAlphaMapping>();
            alpha.text = sign.AddComponent<TextMesh>();
            alpha.alpha = 0.5f;

            GameObject player = BuildPlayer();
            GameObject debugCamera = Make("Debug Camera", null, new Vector3(0f, 5f, 20f));
            debugCamera.AddComponent<Camera>();
            // Needs the player that BuildPlayer just returned, so the debug camera has to come
            // after it.
            debugCamera.AddComponent<DebugCamera>().Player = player.transform;
            GameObject dev = Make("Dev");
            dev.AddComponent<ScriptSceneTransition>();
            if (test)
            {
                // Only the "Test" scene has this switcher; Program's "switch" command finds it by
                // type and answers "unknown command" elsewhere.
                dev.AddComponent<TestLevelSwitcher>();
            }
        }

        private static void BuildSound()
        {
            GameObject sound = Make("SoundManager");
            sound.tag = Tags.SoundManager;
            sound.AddComponent<SceneSoundManager>().Set("_musicFadeSpeed", 2f);
            // Each id becomes a child object with one AudioSource; these names are the strings
            // that the dialogues, LevelAnim and the player's sounds refer to.
            foreach (string id in new[] { "PlayerShot", "PlayerHit", "PlayerDeath", "Radio", "DialogueEnd", "Music_1", "Music_2" })
            {
                Make(id, sound).AddComponent<AudioSource>();
            }
            sound.transform.Find("PlayerShot").gameObject.AddComponent<AudioSource>();
        }

        private static void BuildUI()
        {
            GameObject ui = Make("UI");
            ui.tag = Tags.UI;
            var views = new Dictionary<string, PhraseView>();
            foreach (string side in new[] { "Left", "Right", "Center" })
            {
                GameObject panel = Make(side + "Panel", ui);
                panel.AddComponent<Animator>();
                // Each side gets a PhraseView wired to its own Author image, Text and HitSpace
                // text, and is kept by side name for the DialogueManager below.
                views[side] = panel.AddComponent<PhraseView>()
                    .Set("Author", Make("Author", panel).AddComponent<Image>())
                    .Set("Text", Make("Text", panel).AddComponent<Text>())
                    .Set("HitSpaceText", Make("HitSpace", panel).AddComponent<Text>());
            }
            // Only the left view starts with a sprite, the hero's; the DialogueManager is given
            // the other speakers' sprites separately.
            views["Left"].Author.sprite = new Sprite { name = "Hero" };
            ui.AddComponent<DialogueManager>()
                .Set("LeftPhraseView", views["Left"]).Set("RightPhraseView", views["Right"]).Set("CenterPhraseView", views["Center"])
                .Set("CopSprite", new Sprite { name = "Cop" })
                .Set("AnthonySprite", new Sprite { name = "Anthony" })
                .Set("UnknownSprite", new Sprite { name = "Unknown" });

            Image fade = Make("Fade", ui).AddComponent<Image>();
            // Alpha 0 makes the fade image start fully transparent, so the scene is visible until
            // FadeScreen changes it.
            fade.color = new Color(0f, 0f, 0f, 0f);
            ui.AddComponent<FadeScreen>().FadeImage = fade;

            GameObject bar = Make("HealthBar", ui);
            bar.AddComponent<Slider>();
            Image filled = Make("Filled", bar).AddComponent<Image>();
            filled.sprite = new Sprite { name = "Filled" };
            Image blank = Make("Blank", bar).AddComponent<Image>();
            blank.sprite = new Sprite { name = "Blank" };
            bar.AddComponent<HealthBarVisual>().Set("Filled", filled).Set("Blank", blank);
            GameObject counter = Make("Counter", ui);
            counter.AddComponent<HealthbarCounter>().Set("_text", counter.AddComponent<Text>());

            GameObject deathPanel = Make("DeathPanel", ui);
            Make("Message", deathPanel).AddComponent<Text>().text = "You are dead";
            // The death panel starts hidden; DeathScreen holds it through _deathScreen, which
            // Program's status reads to report shown or hidden.
            deathPanel.SetActive(false);
            ui.AddComponent<DeathScreen>().Set("_deathScreen", deathPanel);
            Make("FullScreenButton", ui).AddComponent<FullScreenSwitcher>();
            Make("SoundButton", ui).AddComponent<SoundSwitcher>();
        }

        /// <summary>
        /// The parts that the player and the enemies share: body, colliders, ground check, muzzles,
        /// a mesh for each state under the visual part, health, death and animation.
        /// </summary>
        private static GameObject BuildCharacter<TController, TShooting>(string name, string layer, int health, CharacterState[] states, GameObject bullet)
            where TController : CharacterControllerBase
            where TShooting : ShootingControllerBase
        {
            GameObject go = Make(name);
            go.layer = LayerMask.NameToLayer(layer);
            // Freezing Z and all rotation keeps the body moving in the XY plane, upright.
            go.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
            // The ground check marks the feet, half a unit below the pivot.
            BoxCollider stand = Box(go, new Vector3(0.8f, 1.8f, 0.8f), false);
            // The standing box spans 1.8 from y -0.45 to 1.35; the sitting box, 0.9 tall around
            // the pivot, spans -0.45 to 0.45, so both share the same bottom edge.
            stand.center = new Vector3(0f, 0.45f, 0f);
            BoxCollider sit = Box(go, new Vector3(0.8f, 0.9f, 0.8f), false);
            // The sitting collider starts disabled; the controller receives both colliders below.
            sit.enabled = false;
            GameObject visual = Make("Visual", go);
            foreach (CharacterState state in states)
            {
                GameObject mesh = Make(state.ToString(), visual);
                // Only the Idle mesh starts visible, so a fresh character shows its idle pose.
                mesh.AddComponent<MeshRenderer>().enabled = state == CharacterState.Idle;
                mesh.AddComponent<MeshState>().Set("_assignedState", state);
                if (state != CharacterState.Idle)
                {
                    // Every mesh except Idle is turned 90° about Y.
                    mesh.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
                }
            }
            // CharacterAnimator gathers the meshes in its Start, before CyllinderMapper takes the
            // visual part away.
            TController controller = go.AddComponent<TController>();
            Damagable damagable = go.AddComponent<Damagable>();
            // The connector picks the muzzle and blocks shots in the air before the shooting
            // controller's Update asks for a shot.
            go.AddComponent<CharacterAnimationConnector>().Set("_runAnimThreshold", 0.5f);
            go.AddComponent<TShooting>()
                .Set("_bulletPrefab", bullet)
                .Set("_tipTransform", Make("Muzzle", go, new Vector3(0.6f, 0.9f, 0f)).transform)
                .Set("_sitTipTransform", Make("MuzzleSit", go, new Vector3(0.6f, 0.3f, 0f)).transform)
                .Set("_cooldown", 0.3f);
            go.AddComponent<CharacterAnimator>().Set("_rotationSpeed", 1000f);
            go.AddComponent<DeathProcessor>();
            CyllinderMapper mapper = go.AddComponent<CyllinderMapper>();
            controller.Set("_moveForce", 60f).Set("_visualPart", visual.transform).Set("_standCollider", stand).Set("_sitCollider", sit)
                .Set("_obstaclesLayerMaks", (LayerMask)(1 << LayerMask.NameToLayer(Layers.Ground)))
                .Set("_groundCheck", Make("GroundCheck", go, new Vector3(0f, -0.5f, 0f)).transform);
            // Health is the caller's: 5 for the player and 2 for the simple enemy.
            damagable.Set("_maxHealth", health).Set("_cyllinderMapper", mapper);
            return go;
        }

        private static GameObject BuildPlayer()
        {
            GameObject player = BuildCharacter<PlayerController, ShootingControllerPlayer>("Player", Layers.Player, 5, _playerStates, Resources.Load<GameObject>("Prefabs/Bullet"));
            player.tag = Tags.Player;
            // The player's x of 5 matches the LandingDialogue point each location places at x 5.
            player.transform.position = new Vector3(5f, 1f, 0f);
            player.AddComponent<PlayerExclamations>();
            // Only the player controller gets its cylinder mapper; BuildCharacter does not wire
            // it.
            player.GetComponent<PlayerController>().Set("_cyllinder", player.GetComponent<CyllinderMapper>());
            return player;
        }

        private static AlarmSign Sign(GameObject parent, string name, float timeToShow, bool destroyOnHide)
        {
            // The sign floats 2.2 above its parent, with its mesh hidden.
            GameObject go = Make(name, parent, new Vector3(0f, 2.2f, 0f));
            MeshRenderer mesh = go.AddComponent<MeshRenderer>();
            mesh.enabled = false;
            Animation animation = go.AddComponent<Animation>();
            animation.AddClip(_alarmClip, _alarmClip.name);
            animation.clip = _alarmClip;
            // With playAutomatically off, the stub Animation's OnAwake does not play the clip, so
            // the sign stays still until it is played.
            animation.playAutomatically = false;
            return go.AddComponent<AlarmSign>().Set("_mesh", mesh).Set("_timeToShow", timeToShow).Set("_destroyOnHide", destroyOnHide);
        }

        private static GameObject Effect(string name, float duration)
        {
            GameObject effect = Make(name);
            effect.AddComponent<ParticleSystem>().duration = duration;
            effect.AddComponent<ParticleDestroy>();
            // The effect is registered under "Prefabs/" plus its name and also returned, so the
            // caller can wire it directly.
            Resources.Add("Prefabs/" + name, effect);
            return effect;
        }

        private static GameObject Sounds(string name, GameObject parent)
        {
            // One child object with two AudioSources.
            GameObject go = Make(name, parent);
            go.AddComponent<AudioSource>();
            go.AddComponent<AudioSource>();
            return go;
        }

        private static void BuildPrefabs()
        {
            GameObject bullet = Make("Bullet");
            Box(bullet, new Vector3(0.3f, 0.3f, 0.3f), true);
            GameObject bulletVisual = Make("Visual", bullet);
            TrailRenderer trail = Make("Trail", bulletVisual).AddComponent<TrailRenderer>();
            trail.time = 0.2f;
            // At speed 20, a travel distance of 15 takes 0.75 seconds.
            bullet.AddComponent<Bullet>()
                .Set("_muzzlePrefab", Effect("MuzzleFlash", 0.1f)).Set("_speed", 20f).Set("_trail", trail)
                .Set("_travelDistance", 15f).Set("_visualPart", bulletVisual.transform);
            bullet.AddComponent<CyllinderMapper>();
            Resources.Add("Prefabs/Bullet", bullet);

            // The enemy shares the player's bullet prefab but gets only 2 health and five states.
            GameObject enemy = BuildCharacter<SimpleAIController, ShootingControllerAI>("SimpleEnemy", Layers.Enemy, 2, new[]
            {
                CharacterState.Idle, CharacterState.Run, CharacterState.Shoot, CharacterState.Sit, CharacterState.SitShoot,
            }, bullet);
            enemy.GetComponent<SimpleAIController>().Set("_maxSpeed", 0.8f);
            enemy.GetComponent<Damagable>().Set("_killEffect", Effect("KillEffect", 0.5f));
            enemy.AddComponent<EnemyDetection>()
                .Set("_alarmSign", Sign(enemy.transform.Find("Visual").gameObject, "Alarm", 3f, false))
                .Set("_raycastHeight", 1.2f);
            enemy.GetComponent<ShootingControllerAI>()
                .Set("_strikePatternDelay", 0.4f).Set("_strikePauseMin", 1f).Set("_strikePauseMax", 2f)
                .Set("_shotSounds", Sounds("ShotSounds", enemy))
                .Set("_strikes", new[] { new AIStrike().Set("_pattern", "*.*"), new AIStrike().Set("_pattern", "**..*") });
            enemy.AddComponent<EnemyExclamations>()
                .Set("_exclamations", new[] { Sounds("HitSounds", enemy), Sounds("DeathSounds", enemy) });
            // Registered as "SimpleEnemy", without the "Prefabs/" prefix that the other prefabs
            // use.
            Resources.Add("SimpleEnemy", enemy);

            GameObject interlocutor = Make("Interlocutor");
            // The trigger is 2 tall, centred at 1, so it spans from the pivot up to 2.
            Box(interlocutor, new Vector3(1f, 2f, 1f), true).center = new Vector3(0f, 1f, 0f);
            GameObject talkerVisual = Make("Visual", interlocutor);
            talkerVisual.AddComponent<MeshRenderer>();
            interlocutor.AddComponent<Interlocutor>()
                .Set("_qMark", Sign(talkerVisual, "QuestionMark", 0f, true))
                .Set("_visualPart", talkerVisual.transform);
            interlocutor.AddComponent<CyllinderMapper>();
            Resources.Add("Prefabs/Interlocutor", interlocutor);

            for (int i = 0; i < Locations.Length; i++)
            {
                // With two locations, lighthouse_1 leads to lighthouse_2 and lighthouse_2 wraps
                // back to lighthouse_1.
                BuildLocationPhysics(Locations[i], Locations[(i + 1) % Locations.Length], interlocutor);
            }
        }

        private static Dialogue.Phrase Phrase(Dialogue.Phrase.AuthorEnum author, string text, int seconds)
        {
            return new Dialogue.Phrase { Author = author, Text = text, Seconds = seconds };
        }

        private static GameObject BuildDialogue(string name, params Dialogue.Phrase[] phrases)
        {
            GameObject go = Make(name);
            // "DialogueEnd" matches a child that BuildSound creates.
            go.AddComponent<Dialogue>().Set("_endSoundName", "DialogueEnd").Phrases = new List<Dialogue.Phrase>(phrases);
            Resources.Add("Prefabs/" + name, go);
            return go;
        }

        /// <summary>
        /// What the player touches in a location: ground, a crate, a ledge with a ladder, a wave of
        /// three enemies, three dialogues and the triggers that lead to the next location.
        /// </summary>
        private static void BuildLocationPhysics(string location, string next, GameObject interlocutor)
        {
            Dialogue.Phrase radio = Phrase(Dialogue.Phrase.AuthorEnum.Cop, "Cop: " + location + ", do you read me?", 2);
            // "Radio" is also a BuildSound child; the sound comes 0.5 seconds into the phrase.
            radio.SoundName = "Radio";
            radio.SoundDelay = 0.5f;
            Dialogue.Phrase lesson = Phrase(Dialogue.Phrase.AuthorEnum.Anthony, "Anthony: Fire1 shoots, Vertical crouches. Press Space.", 0);
            // Only this phrase captures control, and it is given 0 seconds.
            lesson.CaptureControl = true;
            GameObject landing = BuildDialogue("Landing_" + location, radio, lesson,
                Phrase(Dialogue.Phrase.AuthorEnum.Hero, "Hero: On my way.", 1));
            Dialogue.Phrase dark = Phrase(Dialogue.Phrase.AuthorEnum.None, "The street goes quiet.", 1);
            // The wave dialogue opens with the fade-in flag on its first phrase and ends with the
            // fade-out flag on its last.
            dark.ProcessFadeIn = true;
            Dialogue.Phrase light = Phrase(Dialogue.Phrase.AuthorEnum.Hero, "Hero: Next stop, " + next + ".", 1);
            light.ProcessFadeOut = true;
            GameObject wave = BuildDialogue("Wave_" + location, dark, light);
            GameObject talk = BuildDialogue("Talk_" + location,
                Phrase(Dialogue.Phrase.AuthorEnum.Unknown, "Stranger: They came from the sky.", 1),
                Phrase(Dialogue.Phrase.AuthorEnum.Hero, "Hero: So did I.", 1));

            GameObject physics = Make(location);
            // Centred at 30 and 62 wide, the ground spans x -1 to 61, one unit past each end of
            // the 60-long platform, with its top at y 0.
            Solid("Ground", physics, new Vector3(PlatformLength / 2f, -0.5f, 0f), new Vector3(PlatformLength + 2f, 1f, 4f))
                .AddComponent<BoxColliderDebugView>();
            // The 1-unit crate, centred at 0.5, rests on the ground's top at y 0.
            Solid("Crate", physics, new Vector3(12f, 0.5f, 0f), new Vector3(1f, 1f, 2f));
            // The ledge spans x 40 to 45.5 and y 4 to 4.5; the ladder at x 45, 5 tall and centred
            // at 2.5, reaches from y 0 to 5, above the ledge top.
            Solid("Ledge", physics, new Vector3(42.75f, 4.25f, 0f), new Vector3(5.5f, 0.5f, 2f));
            GameObject ladder = Make("Ladder", physics, new Vector3(45f, 2.5f, 0f));
            ladder.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            Box(ladder, new Vector3(1f, 5f, 1f), true);
            ladder.AddComponent<Ladder>().Set("_speed", 2.9f);

            GameObject enemies = Make("Enemies", physics);
            SpawnPointDispatcher dispatcher = enemies.AddComponent<SpawnPointDispatcher>();
            // Three spawn points at x 25, 30 and 28, all under the one dispatcher that the wave
            // dialogue is given.
            SpawnAt(enemies, 25f).Set("_patrolRadius", 1.5f);
            SpawnAt(enemies, 30f).Set("_spawnDelay", 3f).Set("_forceWalkDist", 3f);
            SpawnAt(enemies, 28f).Set("_killsCount", 1).Set("_killsDelay", 1f);

            Make("LandingDialogue", physics, new Vector3(5f, 0f, 0f)).AddComponent<DialogueSpawnPoint>()
                .Set("_dialoguePrefab", landing).Set("_delayOnStart", 0.5f);
            Make("WaveDialogue", physics, new Vector3(28f, 0f, 0f)).AddComponent<DialogueSpawnPoint>()
                .Set("_dialoguePrefab", wave).Set("_enemySpawner", dispatcher).NextSceneName = next;
            Make("InterlocutorPoint", physics, new Vector3(8f, 0f, 0f)).AddComponent<DialogueSpawnPoint>()
                .Set("_dialoguePrefab", talk).Set("_interlocutorPrefab", interlocutor).Set("_isDestroyAfterDialog", true);

            GameObject exit = Make("Exit", physics, new Vector3(55f, 1f, 0f));
            BoxCollider exitBox = Box(exit, new Vector3(1f, 2f, 2f), true);
            // The exit's box starts disabled; the arm trigger five units before it, at x 50, holds
            // it as its target.
            exitBox.enabled = false;
            SceneTrigger trigger = exit.AddComponent<SceneTrigger>();
            trigger.NextSceneName = next;
            trigger.Direction = 1;
            GameObject arm = Make("Arm", physics, new Vector3(50f, 1f, 0f));
            Box(arm, new Vector3(1f, 2f, 2f), true);
            arm.AddComponent<ActivateAnotherTrigger>().target = exitBox;
            // The physics root is registered under the location's own name, which is also the name
            // of the location object that Build creates.
            Resources.Add(location, physics);
        }

        private static SpawnPoint SpawnAt(GameObject dispatcher, float x)
        {
            GameObject point = Make("SpawnPoint", dispatcher, new Vector3(x, 0f, 0f));
            // Each spawn point is turned 180° about Y, like the ladder.
            point.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            return point.AddComponent<SpawnPoint>();
        }
    }
}
