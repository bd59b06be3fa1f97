/*
 * Drives player and enemy animation clips, their sounds and the timers that follow them, in
 * response to events from the player and enemy managers. Init resolves the services and hooks
 * state changes. SetUpScene then detaches the animation and game-over handlers, and reattaches
 * them only in the tutorial and game states, caching the player's idle position. Each handler
 * plays a clip and usually schedules a timer sized to the clip length, passing an object array:
 * the Animation and clip name for the player, or the enemy GameObject, Animation and clip name for
 * enemies. Timer callbacks return the player to idle, loop a boss in its idle clip, or hide a
 * finished minion behind an explosion effect shown for 0.75 s.
 */
using System;
using UnityEngine;

namespace JALRATRA
{
    public class AnimationManager : IAnimationManager
    {
        /// <summary>
        /// Resolved in Init. Every handler assumes Init has run, and the player and enemy managers
        /// are cast to their concrete classes to reach their events.
        /// </summary>
        private IStateManager _stateManager;
        private IPlayerManager _playerManager;
        private IEnemyManager _enemyManager;
        private ITimerManager _timerManager;
        private ISoundManager _soundManager;
        /// <summary>
        /// Copied from the player manager's three-element array each time the tutorial or game
        /// state begins; ToIdle moves the player back here.
        /// </summary>
        private Vector3 PlayerIdlePos;

        #region EVENTS
        /// <summary>
        /// Raised from ToExplosion when an unblocked minion explosion finishes during the
        /// FIGHT_WITH_MINIONS gameplay state.
        /// </summary>
        public event HitPlayerEventHandler HitPlayerEvent;
        public delegate void HitPlayerEventHandler();
        #endregion

        #region IService implementation
        /// <summary>
        /// Only the state-change subscription is made here. The animation subscriptions wait until
        /// SetUpScene sees a TUTORIAL or GAME state.
        /// </summary>
        public void Init()
        {
            _stateManager = AppJALRATRA.Get<IStateManager>();
            _playerManager = AppJALRATRA.Get<IPlayerManager>();
            _enemyManager = AppJALRATRA.Get<IEnemyManager>();
            _timerManager = AppJALRATRA.Get<ITimerManager>();
            _soundManager = AppJALRATRA.Get<ISoundManager>();

            (_stateManager as StateManager).OnStateChange += SetUpScene;
        }

        public void Update()
        {

        }
        #endregion

        /// <summary>
        /// Runs on every state change. Removing the handlers first keeps each one subscribed at
        /// most once; without that, entering GAME twice would run every animation handler twice per
        /// event.
        /// </summary>
        private void SetUpScene(Enumerators.ApplicationState state)
        {
            // Event off
            (_playerManager as PlayerManager).PlayAnimationEvent -= OnPlayerPlayAnimationEvent;
            (_enemyManager as EnemyManager).PlayAnimationEvent -= OnEnemyPlayAnimationEvent;
            (_playerManager as PlayerManager).GameOverEvent -= OnGameOverEvent;

            switch (state)
            {
                case Enumerators.ApplicationState.TUTORIAL:
                case Enumerators.ApplicationState.GAME:

                    // Event on
                    (_playerManager as PlayerManager).PlayAnimationEvent += OnPlayerPlayAnimationEvent;
                    (_enemyManager as EnemyManager).PlayAnimationEvent += OnEnemyPlayAnimationEvent;
                    (_playerManager as PlayerManager).GameOverEvent += OnGameOverEvent;

                    // Component-wise copy, e.g. an array {1, 2, 3} gives PlayerIdlePos (1, 2, 3).
                    PlayerIdlePos.x = _playerManager.GetPlayerIdlePos[0];
                    PlayerIdlePos.y = _playerManager.GetPlayerIdlePos[1];
                    PlayerIdlePos.z = _playerManager.GetPlayerIdlePos[2];

                    break;

                // MAIN leaves the handlers detached, so player and enemy animation events are
                // ignored there.
                case Enumerators.ApplicationState.MAIN:
                    break;
            }
        }

        /// <summary>
        /// Animation event
        /// Start, Punch, Block, Idle, GetHit, ...
        /// Launch animation by names
        /// </summary>
        /// <param name="anim"></param>
        /// <param name="clip"></param>
        private void OnPlayerPlayAnimationEvent(GameObject player, Animation anim, string clip)
        {
            // Payload for the player timer callbacks: index 0 is the Animation and index 1 is the
            // clip name as received, taken before any case below rewrites clip.
            object[] anim_ = new object[2] { anim, clip };

            // Any clip whose name contains this substring is played and timed here. No case name
            // in the switch below contains it, so the switch does nothing further for these clips.
            if(clip.Contains("Punch")) // Attack animations
            {
                anim.Play(clip);
                foreach (var item in _playerManager.GetTrail)
                {
                    // Trail lifetime is set to the clip length so the trail lasts as long as the
                    // punch; ToIdle sets it back to 0.
                    item.TrailData.Lifetime = anim.GetClip(clip).length;
                }
                // For a 0.5 s clip, ToIdle fires 0.5 s later and returns the player to Idle or
                // TwoFingerBlock.
                _timerManager.AddTimer(ToIdle, anim_, anim.GetClip(clip).length, false);
            }

            switch (clip)
            {
                case "Start_Up":
                    anim.Play(clip);
                    _soundManager.PlaySound(Enumerators.SoundCode.START_OF_THE_MAIN_GAME);
                    // The follow-up sound comes one second in, regardless of clip length, while
                    // ToIdle still waits for the whole clip.
                    _timerManager.AddTimer(StartGameContinueTimer, null, 1, false);
                    _timerManager.AddTimer(ToIdle, anim_, anim.GetClip(clip).length, false);
                    break;

                case "Belvito_Gets_Hits":
                    // Height picks the reaction: above y = 0.7 the air clip and its sound play,
                    // otherwise the ground clip. For example, y = 1.2 picks air and y = 0.5 picks
                    // ground.
                    if (player.transform.position.y > 0.7f)
                    {
                        clip = "Belvito_GetsHits_Air";
                        _soundManager.PlaySound(Enumerators.SoundCode.BELVITO_GETS_PUNCHED_IN_THE_AIR);
                    }
                    else
                    {
                        clip = "Belvito_GetsHits_Ground";
                        _soundManager.PlaySound(Enumerators.SoundCode.GETS_ATTACKED_BY_A_MINION);
                    }
                    anim.Play(clip);
                    // The delay uses the replacement clip's length, while anim_ still holds the
                    // original name; ToIdle reads only the Animation.
                    _timerManager.AddTimer(ToIdle, anim_, anim.GetClip(clip).length, false);
                    break;

                case "Block":
                    anim.Play(clip);
                    _timerManager.AddTimer(ToIdle, anim_, anim.GetClip(clip).length, false);
                    break;

                // No timer is set, so the block pose holds until another event replaces it.
                case "TwoFingerBlock":
                    anim.Play(clip);
                    break;

                case "Idle":
                    anim.Play(clip);
                    break;

                case "Consumables":
                    anim.Play(clip);
                    _soundManager.PlaySound(Enumerators.SoundCode.INGAME_POWERUP_HEALTH_OR_SHIELD);
                    _timerManager.AddTimer(ToIdle, anim_, anim.GetClip(clip).length, false);
                    break;

                // Nothing returns the player from death, and ToIdle also does nothing once lives
                // reach zero.
                case "Death":
                    _soundManager.PlaySound(Enumerators.SoundCode.BELVITO_GETS_KNOCK_OUT_IN_THE_CORNER);
                    anim.Play(clip);
                    break;

                case "Revive":
                    anim.Play(clip);
                    _timerManager.AddTimer(ToIdle, anim_, anim.GetClip(clip).length, false);
                    break;

                // StopTimer is called for ToIdle before playing, and ToIdleFromKhanage is
                // scheduled instead. That callback plays Idle without the lives, block, position
                // or trail handling of ToIdle.
                case "Khanage":
                    _timerManager.StopTimer(ToIdle);
                    anim.Play(clip);
                    _soundManager.PlaySound(Enumerators.SoundCode.KHANAGE_SOUND);
                    _timerManager.AddTimer(ToIdleFromKhanage, anim_, anim.GetClip(clip).length, false);
                    break;

                /// <summary>
                /// BOSS FIGHT ANIMATIONS
                /// </summary>
                case "Boss_Idle":
                    // The player's boss idle is remapped to the ordinary Idle clip.
                    clip = "Idle";
                    anim.Play(clip);
                    break;

                case "Boss_Combo":
                    anim.Play(clip);
                    _soundManager.PlaySound(Enumerators.SoundCode.BELVITO_PUNCH_BOSS_FIGHT_START);
                    break;

                case "Boss_Finish":
                    // The last-punch sound is delayed 0.25 s into the finishing clip, and no timer
                    // returns the player to idle.
                    _timerManager.AddTimer(HitBossTimer, anim_, 0.25f, false);
                    anim.Play(clip);
                    break;

                case "Boss_Death":
                    // Nothing plays yet: after 0.75 s TimerToDeathInBossFight plays the clip
                    // stored in anim_[1], that is Boss_Death, with its sound.
                    _timerManager.AddTimer(TimerToDeathInBossFight, anim_, 0.75f, false);
                    break;
            }

        }

        private void StartGameContinueTimer(object[] param)
        {
            _soundManager.PlaySound(Enumerators.SoundCode.START_OF_THE_MAIN_GAME_CONTINUE);
        }

        #region TIMER_EVENTS_METHODS_PLAYER
        private void HitBossTimer(object[] param)
        {
            _soundManager.PlaySound(Enumerators.SoundCode.BELVITO_PUNCH_BOSS_FIGHT_LAST_PUNCH);
        }

        /// <summary>
        /// Played after the Khanage clip. Unlike ToIdle, it leaves trails and position alone and
        /// ignores lives and block state.
        /// </summary>
        private void ToIdleFromKhanage(object[] param)
        {
            if (param[0] is Animation)
            {
                var anim = param[0] as Animation;
                if (anim != null)
                {
                    anim.Play("Idle");
                }
            }
        }

        /// <summary>
        /// Return to idle animation from another
        /// </summary>
        /// <param name="param"></param>
        private void ToIdle(object[] param)
        {
            // param[0] is the Animation packed by OnPlayerPlayAnimationEvent; the type check skips
            // any other payload.
            if (param[0] is Animation)
            {
                var anim = param[0] as Animation;
                // With zero lives nothing is reset, so a death pose stays in place.
                if (anim != null && _playerManager.GetLives > 0)
                {
                    // Hide trail
                    foreach (var item in _playerManager.GetTrail)
                    {
                        // Zero lifetime, a cleared system and Emit off together hide the trail
                        // that a punch lengthened.
                        item.TrailData.Lifetime = 0;
                        item.ClearSystem(true);
                        item.Emit = false;
                    }

                    // Puts the player back at the position cached in SetUpScene, wherever the
                    // finished clip left it.
                    anim.gameObject.transform.position = PlayerIdlePos;

                    // A player still holding a block rests in TwoFingerBlock rather than Idle.
                    if (_playerManager.GetIsBlockedNow)
                    {
                        anim.Play("TwoFingerBlock");
                    }
                    else
                    {
                        anim.Play("Idle");
                    }
                }
            }
        }

        
        /// <summary>
        /// Логика для смерти на боссфайте
        /// </summary>
        /// <param name="param"></param>
        private void TimerToDeathInBossFight(object[] param)
        {
            if (param[0] is Animation)
            {
                var anim = param[0] as Animation;

                // param[1] is the clip name from the Boss_Death event, played only now, after the
                // delay.
                var clip = param[1] as string;
                anim.Play(clip);

                _soundManager.PlaySound(Enumerators.SoundCode.BELVITO_GETS_PUNCHED_BY_THE_BOSS);
            }

        }
        #endregion

        /// <summary>
        /// Animation
        /// Run, jmp, highjmp, ...
        /// </summary>
        /// <param name="anim"></param>
        /// <param name="clip"></param>
        private void OnEnemyPlayAnimationEvent(GameObject enemy, Animation anim, string clip)
        {
            // Enemy payload: index 0 is the GameObject, 1 the Animation and 2 the clip name. Enemy
            // callbacks read index 0 or 1 to match.
            object[] anim_ = new object[3] { enemy, anim, clip };

            switch (clip)
            {
                case "Run_Cycle":
                    anim.Play(clip);
                    break;
                case "Low_Jump":
                    anim.Play(clip);
                    break;
                case "High_Jump":
                    anim.Play(clip);
                    break;

                /// <summary>
                /// BOSS FIGHT ANIMATIONS
                /// </summary>
                case "Boss_Idle":
                    // Blends into the boss loop over 0.5 s instead of cutting to it.
                    anim.CrossFade(clip, 0.5f);
                    break;

                /// <summary>
                /// Death Animations And Time
                /// </summary>
                case "Death":
                    // Only an enemy at exactly y = 0.6 gets the ground death clip; any other
                    // height keeps the clip named Death.
                    if (enemy.transform.position.y == 0.6f)
                    {
                        clip = "Death_On_Ground";
                    }
                    anim.Play(clip);

                    #region Shield Block With Boss
                    // An enemy that dies within 1 unit of the object named EndRunPosition, while
                    // the player blocks or has the shield power-up, makes a child of the player
                    // show for 0.45 s. That child is found by a fixed path and hidden again by
                    // TimerToDeactivateSphere.
                    if (Vector3.Distance(enemy.transform.position, GameObject.Find("EndRunPosition").transform.position) < 1)
                    {
                        if (_playerManager.GetIsBlockedNow || _playerManager.GetIsShieldPoweredUp)
                        {
                            _playerManager.GetPlayerGameobject.transform.Find(@"BelvitoNew_LowRes:Belvito/BelvitoNew_LowRes:ZBrushPolyMesh3D/Sphere").gameObject.SetActive(true);
                            _timerManager.AddTimer(TimerToDeactivateSphere, null, 0.45f, false);
                        }
                    }
                    #endregion

                    // When the death clip ends, ToDeath shows the normal minion explosion at the
                    // enemy and deactivates it.
                    _timerManager.AddTimer(ToDeath, anim_, anim.GetClip(clip).length, false);
                    break;

                // The enemy is dropped to y = 0 before its explosion clip. After the clip,
                // ToExplosion decides whether it was defeated or hits the player.
                case "Explosion":
                    Vector3 pos = enemy.transform.position;
                    pos.y = 0; //fix
                    enemy.transform.position = pos;

                    anim.Play(clip);
                    _timerManager.AddTimer(ToExplosion, anim_, anim.GetClip(clip).length, false);
                    break;

                /// <summary>
                /// BOSS FIGHT ANIMATIONS
                /// </summary>
                case "Boss_Entrance":
                    anim.Play(clip);
                    // Main stage music stops and a looping boss track is chosen by a fragment of
                    // the enemy's name; a name matching none of the three fragments starts no
                    // track.
                    _soundManager.StopPlaying(Enumerators.SoundCode.MAIN_STAGE);

                    if (enemy.name.Contains("Canelo"))
                        _soundManager.PlaySound(Enumerators.SoundCode.CANELOBOSS, true);
                    else if (enemy.name.Contains("Manny"))
                        _soundManager.PlaySound(Enumerators.SoundCode.MANNYBOSS, true);
                    else if (enemy.name.Contains("Dollar"))
                        _soundManager.PlaySound(Enumerators.SoundCode.DOLLARSJRBOSS, true);

                    // The entrance sound follows 0.25 s in, and ToBossIdle switches to the
                    // Boss_Idle loop when the clip ends.
                    _timerManager.AddTimer(PlayEntranceSound, anim_, 0.25f, false);
                    _timerManager.AddTimer(ToBossIdle, anim_, anim.GetClip(clip).length, false);
                    break;

                case "Boss_Punches_Belvito":
                    anim.Play(clip);

                    // The punch sound comes 0.8 s into the clip. PlayBossPunchSound then schedules
                    // AfterBossDyingTimer one second later.
                    _timerManager.AddTimer(PlayBossPunchSound, anim_, 0.8f, false);
                    _timerManager.AddTimer(ToBossIdle, anim_, anim.GetClip(clip).length, false);
                    break;

                // No timer is set, so this clip holds until another event replaces it.
                case "Boss_Getting_Punched_Combo":
                    anim.Play(clip);
                    break;

                case "Boss_Dying":
                    anim.Play(clip);

                    // When the dying clip ends, the boss track is swapped back to main stage
                    // music.
                    _timerManager.AddTimer(AfterBossDyingTimer, anim_, anim.GetClip(clip).length, false);
                    break;
            }
        }

        private void TimerToDeactivateSphere(object[] param)
        {
            _playerManager.GetPlayerGameobject.transform.Find(@"BelvitoNew_LowRes:Belvito/BelvitoNew_LowRes:ZBrushPolyMesh3D/Sphere").gameObject.SetActive(false);
        }

        private void PlayBossPunchSound(object[] param)
        {
            // param[0] is the enemy from anim_, and the same name fragments as in Boss_Entrance
            // choose the sound.
            if (param[0] is GameObject && param[0] != null)
            {
                var go = param[0] as GameObject;

                if (go.name.Contains("Canelo"))
                    _soundManager.PlaySound(Enumerators.SoundCode.CANELO_PUNCHES_BELVITO);
                else if (go.name.Contains("Manny"))
                    _soundManager.PlaySound(Enumerators.SoundCode.MANNY_PUNCHES_BELVITO);
                else if (go.name.Contains("Dollar"))
                    _soundManager.PlaySound(Enumerators.SoundCode.DOLLARJR_PUNCHES_BELVITO);

                // Only the enemy is repacked, since AfterBossDyingTimer reads index 0.
                object[] gos = new object[1] { go };

                _timerManager.AddTimer(AfterBossDyingTimer, gos, 1, false);
            }
        }

        private void PlayEntranceSound(object[] param)
        {
            if (param[0] is GameObject && param[0] != null)
            {
                var go = param[0] as GameObject;

                if (go.name.Contains("Canelo"))
                    _soundManager.PlaySound(Enumerators.SoundCode.CANELO_ENTRANCE);
                else if (go.name.Contains("Manny"))
                    _soundManager.PlaySound(Enumerators.SoundCode.MANNY_ENTRANCE);
                else if (go.name.Contains("Dollar"))
                    _soundManager.PlaySound(Enumerators.SoundCode.DOLLARJR_ENTRANCE);
            }
        }

        /// <summary>
        /// Stops the looping boss track that matches the enemy's name and restarts looping main
        /// stage music. It is reached from both Boss_Dying and PlayBossPunchSound.
        /// </summary>
        private void AfterBossDyingTimer(object[] param)
        {
            if (param[0] != null && param[0] is GameObject)
            {
                var go = param[0] as GameObject;

                if (go.name.Contains("Canelo"))
                    _soundManager.StopPlaying(Enumerators.SoundCode.CANELOBOSS);
                else if (go.name.Contains("Manny"))
                    _soundManager.StopPlaying(Enumerators.SoundCode.MANNYBOSS);
                else if (go.name.Contains("Dollar"))
                    _soundManager.StopPlaying(Enumerators.SoundCode.DOLLARSJRBOSS);

                _soundManager.PlaySound(Enumerators.SoundCode.MAIN_STAGE, true);
            }
        }

        #region TIMERS_EVENTS
        /// <summary>
        /// Reads index 1 because enemy payloads put the Animation after the GameObject.
        /// </summary>
        private void ToBossIdle(object[] param)
        {
            if (param[1] is Animation)
            {
                var anim = param[1] as Animation;
                anim.Play("Boss_Idle");
            }
        }

        private void ToDeath(object[] param)
        {
            if (param[0] is GameObject)
            {
                var go = param[0] as GameObject;

                if (go != null)
                {
                    // Explosion runs at once here with the enemy manager's normal-minion effect,
                    // and the enemy is hidden right after.
                    Explosion(new object[2] {go, _enemyManager.GetNormalMinionExplosion });
                    go.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Runs after the Explosion clip. Bomb minions are defeated by a block or the shield
        /// power-up, other minions only by the shield. A defeat counts the KO and kill, adds XP (3
        /// for a bomb, 1 otherwise), disables the collider and replays Death, returning early so
        /// the enemy stays active for that clip. Otherwise, unless the enemy is being punched, the
        /// player is hit during the minion fight and an explosion is shown. In both cases the enemy
        /// is hidden.
        /// </summary>
        private void ToExplosion(object[] param)
        {
            if (param[0] is GameObject)
            {
                var go = param[0] as GameObject;

                if (go != null)
                {
                    if (go.name.Contains("Bomb")) // BomberMinion
                    {
                        if (_playerManager.GetIsBlockedNow || _playerManager.GetIsShieldPoweredUp)
                        {
                            _enemyManager.KOCounter++;
                            _enemyManager.KilledEnemies++; // For increase difficult
                            _playerManager.GetLevelXP += 3;

                            var col = go.GetComponentInChildren<CapsuleCollider>();
                            col.enabled = false; // prefab dont have collider, only scripts, need to add manually

                            var ac = go.GetComponent<Animation>();
                            // Re-entering the enemy handler plays the death clip and schedules
                            // ToDeath, which later shows the explosion and hides the enemy.
                            OnEnemyPlayAnimationEvent(go, ac, "Death");
                            _soundManager.PlaySound(Enumerators.SoundCode.BLOCK_BUT_ONLY_WHEN_HE_GETS_HIT);

                            return;
                        }

                        if (!go.GetComponent<Enemy>().isPunchedNow)
                        {
                            if (_stateManager.GamePlayState == Enumerators.GamePlayState.FIGHT_WITH_MINIONS) HitPlayerEvent(); // Hit player

                            // Continue default logic
                            object[] explosionParams = new object[2] { go, _enemyManager.GetBombMinionExplosion };
                            // A zero delay hands Explosion to the timer manager rather than
                            // calling it directly.
                            _timerManager.AddTimer(Explosion, explosionParams, 0, false);
                        }
                    }
                    else
                    {
                        if (_playerManager.GetIsShieldPoweredUp)
                        {
                            _enemyManager.KOCounter++;
                            _enemyManager.KilledEnemies++;
                            _playerManager.GetLevelXP++;

                            var col = go.GetComponentInChildren<CapsuleCollider>();
                            col.enabled = false; // prefab dont have collider, only scripts

                            var ac = go.GetComponent<Animation>();
                            OnEnemyPlayAnimationEvent(go, ac, "Death");
                            _soundManager.PlaySound(Enumerators.SoundCode.BLOCK_BUT_ONLY_WHEN_HE_GETS_HIT);

                            return;
                        }

                        if (!go.GetComponent<Enemy>().isPunchedNow)
                        {
                            if (_stateManager.GamePlayState == Enumerators.GamePlayState.FIGHT_WITH_MINIONS) HitPlayerEvent(); // Hit player

                            // Continue default logic
                            object[] explosionParams = new object[2] { go, _enemyManager.GetNormalMinionExplosion };
                            _timerManager.AddTimer(Explosion, explosionParams, 0, false);
                        }
                    }

                    // Reached whenever the defeat branch did not return, whether or not the player
                    // was hit.
                    go.SetActive(false);
                }
            }
        }

        private void Explosion(object[] param)
        {
            if (param[0] is GameObject && param[0] != null && param[1] is GameObject && param[1] != null)
            {
                var go = param[0] as GameObject; // enemy
                var prefab = param[1] as GameObject; // go from enemymanager

                // Set pos to bomb
                Vector3 pos = go.transform.position;
                // The effect appears one unit above the enemy, e.g. an enemy at (2, 0, 5) puts it
                // at (2, 1, 5).
                pos.y += 1f;
                prefab.transform.position = pos;

                prefab.SetActive(true);

                object[] prefab_ = new object[1] { prefab };
                // ToFinishExplosion stops the particles and hides the effect 0.75 s later.
                _timerManager.AddTimer(ToFinishExplosion, prefab_, 0.75f, false);
            }
        }

        private void ToFinishExplosion(object[] param)
        {
            if (param[0] is GameObject)
            {
                var go = param[0] as GameObject;

                if (go != null)
                {
                    go.GetComponent<ParticleSystem>().Stop();
                    go.SetActive(false);
                }
            }
        }
        #endregion

        /// <summary>
        /// Detaches the three handlers so no further animations play. The next change to TUTORIAL
        /// or GAME reattaches them through SetUpScene.
        /// </summary>
        public void OnGameOverEvent()
        {
            // Unsubscribe events
            (_playerManager as PlayerManager).PlayAnimationEvent -= OnPlayerPlayAnimationEvent;
            (_enemyManager as EnemyManager).PlayAnimationEvent -= OnEnemyPlayAnimationEvent;
            (_playerManager as PlayerManager).GameOverEvent -= OnGameOverEvent;
        }
    }
}
