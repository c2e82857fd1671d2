// Stands in for the adventure toolkit's (namespace AC) Cutscene component and ManagerPackage asset.
// A cutscene here holds no action list: it runs from Interact until Kill, and the game state
// reads Cutscene while one runs.
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
    public class Cutscene : MonoBehaviour
    {
        private static readonly List<Cutscene> running = new List<Cutscene>();

        internal static int RunningCount { get { return running.Count; } }

        public bool IsRunning { get { return running.Contains(this); } }

        /// <summary>Starts the cutscene; play is in the Cutscene state until it is killed.</summary>
        public void Interact()
        {
            if (!running.Contains(this))
                running.Add(this);
            KickStarter.stateHandler.gameState = GameState.Cutscene;
        }

        /// <summary>Stops the cutscene; with none left running, play goes back to Normal.</summary>
        public void Kill()
        {
            running.Remove(this);
            if (running.Count == 0 && KickStarter.stateHandler.gameState == GameState.Cutscene)
                KickStarter.stateHandler.gameState = GameState.Normal;
        }
    }

    /// <summary>A set of the toolkit's managers that a scene loads as one asset.</summary>
    public class ManagerPackage : ScriptableObject
    {
        /// <summary>Makes this package's settings the ones in use: the scene-wide helpers start anew.</summary>
        public void AssignManagers()
        {
            KickStarter.stateHandler = new StateHandler();
            KickStarter.playerInput = new PlayerInput();
            KickStarter.mainGameCursor = new PlayerCursor();
        }
    }
}
