/*
 * Checks how raw touches become game input: TouchEventManager sorts them into taps, holds and
 * swipes, and InputManager turns them into collider hits, boss-fight taps, idle and inactivity,
 * and left or right swipes. It also checks that TouchTrail draws a pooled trail along a swipe.
 * Each test starts to the main menu, turns input on through IInputManager and collects raised
 * events in a list, so their order can be compared. MainCamera creates a camera tagged MainCamera,
 * so Camera.main resolves for conversions between screen and world space.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace JALRATRA.Tests
{
    public class InputTests
    {
        static Camera MainCamera()
        {
            return new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        }

        [Fact]
        public void TouchesAreClassifiedAsTapsHoldsAndSwipesOnlyWhileInputRuns()
        {
            using (GameHarness game = new GameHarness())
            {
                game.StartToMainMenu();
                TouchEventManager touches = GameHarness.Get<ITouchEventManager>() as TouchEventManager;
                List<string> seen = new List<string>();
                touches.OnTap += t => seen.Add("tap");
                touches.OnTapHoldBegun += t => seen.Add("hold");
                touches.OnTapHoldEnded += t => seen.Add("hold end");
                touches.OnSwipeBegun += t => seen.Add("swipe");
                touches.OnSwipedEnded += t => seen.Add("swipe end");
                GameHarness.Get<IInputManager>().IsInputEnabled = true;

                // A hold of 0.1 s is still classified as a tap; 0.5 s produces a hold begin and a
                // hold end.
                game.Do("tap 640 360", "hold 640 360 0.1");
                Assert.Equal(new[] { "tap", "tap" }, seen);
                seen.Clear();
                game.Do("hold 640 360 0.5");
                Assert.Equal(new[] { "hold", "hold end" }, seen);
                seen.Clear();
                // 100 px a frame is past 1% of the 1280 px screen, 10 px a frame is not.
                game.Do("swipe 340 360 940 360", "swipe 640 360 700 360");
                // The slow drag is classified as a hold and not as a swipe.
                Assert.Equal(new[] { "swipe", "swipe end", "hold", "hold end" }, seen);
                seen.Clear();

                GameHarness.Get<IInputManager>().IsInputEnabled = false;
                // Neither disabled input nor a zero time scale may raise any event, so the list
                // stays empty through both sets of touches.
                game.Do("tap 640 360", "hold 640 360 0.5", "swipe 340 360 940 360");
                GameHarness.Get<IInputManager>().IsInputEnabled = true;
                Time.timeScale = 0f;
                game.Do("tap 640 360", "hold 640 360 0.5", "swipe 340 360 940 360");
                Assert.Empty(seen);
            }
        }

        [Fact]
        public void ATapOnAMinionsColliderHitsItAndInTheBossFightEachTapIsTheCombo()
        {
            using (GameHarness game = new GameHarness())
            {
                game.StartToMainMenu();
                MainCamera();
                GameObject minion = new GameObject("CaneloMinion");
                minion.AddComponent<Enemy>();
                // The minion sits at z 6 in front of the new camera, and its collider is on a
                // child named Body.
                minion.transform.position = new Vector3(0.5f, 0f, 6f);
                GameObject body = new GameObject("Body");
                body.transform.SetParent(minion.transform, false);
                body.AddComponent<CapsuleCollider>();
                InputManager input = GameHarness.Get<IInputManager>() as InputManager;
                input.IsInputEnabled = true;
                List<object> seen = new List<object>();
                input.PlayerHitColliderEvent += (enemy, hit, blocked) => seen.AddRange(new object[] { enemy, hit, blocked });
                input.PlayerTapEvent += () => seen.Add("tap");
                input.PlayerIdleEvent += () => seen.Add("idle");
                input.PlayerInactiveEvent += () => seen.Add("inactive");

                game.Do("tap CaneloMinion/Body", "tap 100 100");
                // The hit reports the minion root, the child collider it struck and blocked as
                // false; the tap at 100 100 misses and raises nothing.
                Assert.Equal(new object[] { minion, body, false }, seen);
                seen.Clear();

                GameHarness.Get<IStateManager>().GamePlayState = Enumerators.GamePlayState.FIGHT_WITH_BOSS;
                game.Do("tap 100 100");
                // In the boss fight any tap raises PlayerTapEvent, not a collider hit.
                Assert.Equal(new object[] { "tap" }, seen);
                // A pause in the tapping is the combo's idle; a player who tapped is never inactive.
                game.Do("wait 0.6");
                Assert.Equal(new object[] { "tap", "idle" }, seen);
                game.Do("wait 6");
                // Idle is raised once, so another 6 s add nothing.
                Assert.Equal(new object[] { "tap", "idle" }, seen);
                seen.Clear();

                // A boss fight with no tap at all makes the player inactive after 5 s, once.
                GameHarness.Get<IStateManager>().GamePlayState = Enumerators.GamePlayState.PAUSE;
                game.Do("wait 0.1");
                // The pass through PAUSE is followed by a boss state in which no tap has been
                // made.
                GameHarness.Get<IStateManager>().GamePlayState = Enumerators.GamePlayState.FIGHT_WITH_BOSS;
                game.Do("wait 4.8");
                // 4.8 s is under the 5 s limit, so nothing is raised yet; the following 6 s cross
                // the limit and inactive is raised only once.
                Assert.Empty(seen);
                game.Do("wait 6");
                Assert.Equal(new object[] { "inactive" }, seen);
            }
        }

        [Fact]
        public void ALeftAndARightSwipeRaiseTheirEventsOnceEachAndAVerticalOneNeither()
        {
            using (GameHarness game = new GameHarness())
            {
                game.StartToMainMenu();
                InputManager input = GameHarness.Get<IInputManager>() as InputManager;
                input.IsInputEnabled = true;
                List<string> seen = new List<string>();
                input.PlayerSwipeLeftEvent += () => seen.Add("left");
                input.PlayerSwipeRightEvent += () => seen.Add("right");

                // Right to left raises left and left to right raises right. The two vertical
                // swipes, the second with a 20 px sideways drift, raise neither.
                game.Do("swipe 940 360 340 360", "swipe 340 360 940 360", "swipe 640 600 640 100", "swipe 640 100 660 600");
                Assert.Equal(new[] { "left", "right" }, seen);
            }
        }

        [Fact]
        public void AnActiveTouchTrailFollowsASwipeWithAPooledTrailAndReturnsIt()
        {
            using (GameHarness game = new GameHarness())
            {
                game.StartToMainMenu();
                Camera camera = MainCamera();
                GameHarness.Get<IInputManager>().IsInputEnabled = true;
                TouchTrail trail = new TouchTrail();
                // A pool of one trail is cloned from TrailMaster, and the handler records the
                // clone each time a swipe continues.
                trail.SetTrails(new GameObject("TrailMaster"), 1);
                GameObject drawn = null;
                (GameHarness.Get<ITouchEventManager>() as TouchEventManager).OnSwipedContinued += t => drawn = PlayerHost.Find("TrailMaster(Clone)");

                game.Do("swipe 340 360 940 360");
                // Before Activate, no clone is found, so the handler records null.
                Assert.Null(drawn);

                trail.Activate();
                game.Do("swipe 340 360 940 360");
                // The trail is placed at the swipe's last screen point, 940,360, at depth 2.5 from
                // the camera, and is inactive once the swipe ends.
                Assert.Equal(camera.ScreenToWorldPoint(new Vector3(940, 360, 2.5f)), drawn.transform.position);
                Assert.False(drawn.activeSelf);
                GameObject first = drawn;
                drawn = null;
                game.Do("swipe 940 360 340 360");
                // The next swipe gets the same object back from the pool, not a new clone.
                Assert.Same(first, drawn);
            }
        }
    }
}
