// Stands in for the adventure toolkit's (namespace AC) KickStarter, the access point to its
// scene-wide helpers (game state, input, the cursor's object list, the player), and those helpers.
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
    public static class KickStarter
    {
        private static StateHandler _stateHandler;
        private static PlayerInput _playerInput;
        private static PlayerCursor _mainGameCursor;

        public static StateHandler stateHandler
        {
            get { return _stateHandler ?? (_stateHandler = new StateHandler()); }
            set { _stateHandler = value; }
        }

        public static PlayerInput playerInput
        {
            get { return _playerInput ?? (_playerInput = new PlayerInput()); }
            set { _playerInput = value; }
        }

        public static PlayerCursor mainGameCursor
        {
            get { return _mainGameCursor ?? (_mainGameCursor = new PlayerCursor()); }
            set { _mainGameCursor = value; }
        }

        /// <summary>The player character in the scene, if any.</summary>
        public static Player player
        {
            get { return Object.FindObjectOfType<Player>(); }
        }
    }

    /// <summary>The toolkit's game state and the cutscenes that ended.</summary>
    public class StateHandler
    {
        public GameState gameState = GameState.Normal;

        private readonly List<Cutscene> finishedCutscenes = new List<Cutscene>();

        public List<Cutscene> FinishedCutscenes { get { return finishedCutscenes; } }

        /// <summary>Records a cutscene as finished; with none left running, play goes back to Normal.</summary>
        public void AddFinishCutscene(Cutscene cutscene)
        {
            if (cutscene != null && !finishedCutscenes.Contains(cutscene))
                finishedCutscenes.Add(cutscene);
            if (gameState == GameState.Cutscene && Cutscene.RunningCount == 0)
                gameState = GameState.Normal;
        }
    }

    /// <summary>The toolkit's reading of player input.</summary>
    public class PlayerInput
    {
        public bool cursorIsLocked;

        private DragState dragState = DragState.None;
        private Vector2 dragVector;

        public float InputGetAxis(string axisName)
        {
            if (string.IsNullOrEmpty(axisName))
                return 0f;
            return Input.GetAxis(axisName);
        }

        public DragState GetDragState()
        {
            return dragState;
        }

        public Vector2 GetDragVector()
        {
            return dragVector;
        }
    }

    /// <summary>The cursor's list of the scene's characters it can point at.</summary>
    public class PlayerCursor
    {
        private readonly List<Char> characters = new List<Char>();

        public List<Char> Characters { get { return characters; } }

        /// <summary>Collects the characters now in the scene (inactive ones too when includeInactive).</summary>
        public void GatherObjects(bool includeInactive)
        {
            characters.Clear();
            foreach (Char c in Object.FindObjectsOfType<Char>())
            {
                if (c != null && (includeInactive || c.gameObject.activeInHierarchy))
                    characters.Add(c);
            }
        }
    }
}
