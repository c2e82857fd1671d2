/*
 * Declares the named choice sets of the AC namespace as enums grouped into regions, plus two
 * interfaces whose implementers each supply a pair of parameterless void hooks. Nothing here runs
 * logic. Any code that stores, compares or casts these values depends on their implicit numbering.
 * In every enum except AnimPlayModeBase and BoolValue, the first member is 0 and each later one
 * counts up by one. So a field that is never assigned holds the first member.
 */
using UnityEngine;


namespace AC
{
    #region E_TOOLTIP
    /// <summary>
    /// None is listed first and so is 0, which makes it the value of any unassigned field of this
    /// type.
    /// </summary>
    public enum AC_2DFrameFlipping
    {
        None,
        LeftMirrorsRight,
        RightMirrorsLeft
    }

    /// <summary>
    /// Unity serializes enum fields by their integer value. If these values are stored that way,
    /// inserting a member anywhere but the end shifts every later member and changes what saved
    /// data means, so new members belong at the end.
    /// </summary>
    public enum AC_SliderType
    {
        Speech,
        Music,
        SFX,
        CustomScript,
        FloatVariable
    }

    public enum AC_ToggleType
    {
        Subtitles,
        CustomScript,
        Variable
    }

    public enum AC_GraphicType
    {
        Normal,
        DialoguePortrait
    }

    public enum AC_ButtonClickType
    {
        TurnOffMenu,
        Crossfade,
        OffsetElementSlot,
        RunActionList,
        CustomScript,
        OffsetJournal,
        SimulateInput
    }

    public enum AC_SaveListType
    {
        Save,
        Load,
        Import
    }

    public enum AC_CycleType
    {
        Language,
        CustomScript,
        Variable
    }

    public enum AC_DisplayType
    {
        IconOnly,
        TextOnly,
        IconAndText
    }

    public enum AC_InputType
    {
        AlphaNumeric,
        NumbericOnly
    }

    public enum AC_InteractionMethod
    {
        ContextSensitive,
        ChooseInteractionThenHotspot,
        ChooseHotspotThenInteraction
    }

    /// <summary>
    /// Aligned is 1 here but 0 in AC_PositionType2, so casting an integer from one of these enums
    /// to the other does not keep Aligned.
    /// </summary>
    public enum AC_PositionType
    {
        Centred,
        Aligned,
        Manual,
        FollowCursor,
        AppearAtCursorAndFreeze,
        OnHotspot,
        AboveSpeakingCharacter,
        AbovePlayer
    }

    public enum AC_PositionType2
    {
        Aligned,
        AbsolutePixels,
        RelativeToMenuSize
    }

    public enum AC_SizeType
    {
        Automatic,
        Manual,
        AbsolutePixels
    }

    public enum AC_LabelType
    {
        Normal,
        Hotspot,
        DialogueLine,
        DialogueSpeaker,
        GlobalVariable,
        ActiveSaveProfile
    }

    public enum AC_TextType
    {
        Speech,
        Hotspot,
        DialogueOption,
        InventoryItem,
        CursorIcon,
        MenuElement,
        HotspotPrefix,
        JournalEntry
    }

    public enum AC_TimerType
    {
        Conversation,
        QuickTimeEventProgress,
        QuickTimeEventRemaining
    }

    public enum AC_InventoryBoxType
    {
        Default,
        HotspotBased,
        CustomScript,
        DisplaySelected,
        DisplayLastSelected,
        Container
    }

    public enum AC_ShiftInventory
    {
        ShiftLeft,
        ShiftRight
    }




    #endregion

    #region E_PROTO

    public enum AnimatedCameraType
    {
        PlayWhenActive, SyncWithTargetMovement
    }

    public enum AnimPlayMode
    {
        PlayOnce, PlayOnceAndClamp, Loop
    }

    /// <summary>
    /// There is no member for 0, so default(AnimPlayModeBase) is an unnamed value. PlayOnceAndClamp
    /// = 1 and Loop = 2 match the implicit values of the same names in AnimPlayMode, so an int cast
    /// between the two keeps those members; PlayOnce (0) has no counterpart.
    /// </summary>
    public enum AnimPlayModeBase
    {
        PlayOnceAndClamp = 1, Loop = 2
    }

    public enum AnimLayer
    {
        Base,
        UpperBody,
        LeftArm,
        RightArm,
        Neck,
        Head,
        Face,
        Mouth
    }

    public enum AnimStandard
    {
        Idle,
        Walk,
        Run,
        Talk
    }

    public enum BoolValue
    {
        /// <summary>
        /// True is declared first, but False holds 0, so an unassigned BoolValue is False and
        /// (int)True is 1.
        /// </summary>
        True = 1,
        False = 0,
    }

    /// <summary>
    /// SpritesUnityComplex sits between Mecanim and Custom, so it is 4 and Custom is 5.
    /// </summary>
    public enum AnimationEngine
    {
        Legacy,
        Sprites2DToolkit,
        SpritesUnity,
        Mecanim,
		SpritesUnityComplex,
        Custom,
    }

    public enum AnimMethodMecanim
    {
        ChangeParameterValue,
        PlayCustom,
		BlendShape
    }

    /// <summary>
    /// ChangeParameterValue is 0 here and in AnimMethodMecanim. PlayCustom is 2 here but 1 there,
    /// so an int cast between the two maps PlayCustom to a different member.
    /// </summary>
    public enum AnimMethodCharMecanim
    {
        ChangeParameterValue,
        SetStandard,
        PlayCustom
    }

    public enum AnimMethod
    {
        PlayCustom,
        StopCustom,
		BlendShape
    }

    public enum CancelInteractions
    {
        CursorLeavesMenuOrHotspot,
        CursorLeavesMenu,
        ClickOffMenu
    }

    public enum AppearType
    {
        Manual,
        MouseOver,
        DuringConversation,
        OnInputKey,
        OnInteraction,
        OnHotspot,
        WhenSpeechPlays,
        DuringGameplay,
        OnContainer
    }

    public enum AutoManual
    {
        Automatic,
        Manual
    }

    public enum ArrowPromptType
    {
        KeyOnly,
        ClickOnly,
        KeyAndClick
    }

    /// <summary>
    /// The members run alphabetically from ActionList to Variable, with Custom last at 17. Slotting
    /// a new category into alphabetical order would renumber every later member.
    /// </summary>
    public enum ActionCategory
    {
        ActionList,
        Camera,
        Character,
        Container,
        Dialogue,
        Engine,
        Hotspot,
        Input,
        Inventory,
        Menu,
        Moveable,
        Object,
        Player,
        Save,
        Sound,
        ThirdParty,
        Variable,
        Custom
    }

    public enum BoolCondition
    {
        EqualTo,
        NotEqualTo
    }

    public enum CameraLocConstrainType
    {
        TargetX,
        TargetZ,
        TargetAcrossScreen,
        TargetIntoScreen,
        SideScrolling,
        TargetHeight
    }

    /// <summary>
    /// The first four members carry the same names and values (0–3) as in CameraLocConstrainType.
    /// Value 4 differs: LookAtTarget here, SideScrolling there.
    /// </summary>
    public enum CameraRotConstrainType
    {
        TargetX,
        TargetZ,
        TargetAcrossScreen,
        TargetIntoScreen,
        LookAtTarget
    }

    public enum CameraPerspective
    {
        TwoD,
        TwoPointFiveD,
        ThreeD
    }

    public enum ChangeType
    {
        Enable,
        Disable
    }

    public enum CharState
    {
        Idle,
        Custom,
        Move,
        Decelerate
    }

    /// <summary>
    /// The four straight directions take 0–3 and the four diagonals take 4–7, so a value below 4 is
    /// a single-axis direction.
    /// </summary>
    public enum CharDirection
    {
        Up, Down, Left, Right, UpLeft, DownLeft, UpRight, DownRight
    }

    public enum CharFaceType
    {
        Body, Head
    }

    public enum ChangeNavMeshMethod
    {
        ChangeNavMesh,
        ChangeNumberOfHoles
    }

    /// <summary>
    /// W comes first, so X, Y and Z hold 1, 2 and 3 rather than 0, 1 and 2.
    /// </summary>
    public enum Coord
    {
        W, X, Y, Z
    }

    public enum CursorDisplay
    {
        Always, OnlyWhenPaused, Never
    }

    public enum CursorRendering
    {
        Software, Hardware
    }

    public enum DeleteProfileType
    {
        ActiveProfile, SetSlotIndex, SlotIndexFromVariable
    }

    public enum DirectMovementType
    {
        RelativeToCamera,
        TankControls
    }

    public enum ConversationAction
    {
        ReturnToConversation,
        Stop,
        RunOtherConversation
    }

    public enum ConversationDisplayType
    {
        TextOnly,
        IconOnly
    }

    public enum CheckVisState
    {
        InScene,
        InCamera
    }

    public enum ChooseSceneBy
    {
        Number, Name
    }

    public enum CraftingElementType
    {
        Ingredients, Output
    }

    public enum DisplayActionsInEditor
    {
        ArrangedHorizontally, ArrangedVertically
    }

    public enum DoubleClickingHotspot
    {
        MakesPlayerRun,
        TriggersInteractionInstantly
    }

    public enum DragElementType
    {
        EntireMenu,
        SingleElement,
    }

    public enum DragState
    {
        None,
        Player,
        Inventory,
        Menu,
        ScreenArrows,
        Moveable,
        _Camera
    }

    public enum FadeType
    {
        fadeIn,
        fadeOut
    }

    /// <summary>
    /// Normal is 0, so an unassigned GameState field reads as Normal.
    /// </summary>
    public enum GameState
    {
        Normal,
        Cutscene,
        DialogOptions,
        Paused
    }

    public enum GetVarMethod
    {
        EnteredValue,
        GlobalVariable,
        LocalVariable
    }

    public enum HeadFacing
    {
        None, Hotspot, Manual
    }

    public enum HighlightState
    {
        None, Normal, Flash, Pulse, On
    }

    public enum HighlightType
    {
        Enable, Disable, PulseOnce, PulseContinually
    }

    public enum HotspotDetection
    {
        MouseOver,
        PlayerVicinity
    }

    public enum HotspotIcon
    {
        Texture,
        UseIcon
    }

    public enum HotspotIconDisplay
    {
        Never,
        Always,
        OnlyWhenHighlighting,
        OnlyWhenFlashing
    }

    public enum HotspotsInVicinity
    {
        NearestOnly,
        CycleMultiple,
        ShowAll
    }

    /// <summary>
    /// Implementers supply two parameterless void methods. The interface itself sets no call order
    /// between them.
    /// </summary>
    public interface ISave
    {
        void PreSave();
        void PostLoad();
    }
    /// <summary>
    /// The method names differ from ISave's, so one class can implement both interfaces without a
    /// clash.
    /// </summary>
    public interface ISaveOptions
    {
        void PreSaveOptions();
        void PostLoadOptions();
    }

    public enum InputCheckType
    {
        Button,
        Axis
    }

    public enum InteractionIcon
    {
        Use, Examine, Talk
    }

    public enum InteractionSource
    {
        InScene,
        AssetFile,
        CustomScript
    }

    /// <summary>
    /// EqualTo (0) and NotEqualTo (1) match BoolCondition's values. LessThan is 2 and MoreThan is
    /// 3.
    /// </summary>
    public enum IntCondition
    {
        EqualTo,
        NotEqualTo,
        LessThan,
        MoreThan
    }

    public enum InvAction
    {
        Add,
        Remove,
        Replace
    }

    /// <summary>
    /// Use (0) and Examine (1) match InteractionIcon. Value 2 is Inventory here but Talk there.
    /// </summary>
    public enum InteractionType
    {
        Use, Examine, Inventory
    }

    public enum InventoryHandling
    {
        ChangeCursor,
        ChangeHotspotLabel,
        ChangeCursorAndHotspotLabel
    }

    public enum InventoryActiveEffect
    {
        None, Simple, Pulse
    }

    public enum InputMethod
    {
        MouseAndKeyboard, KeyboardOrController, TouchScreen
    }

    public enum InventoryInteractions
    {
        Multiple, Single
    }

    public enum LimitDirectMovement
    {
        NoLimit,
        FourDirections,
        EightDirections
    }

    /// <summary>
    /// InScene (0) and AssetFile (1) match InteractionSource, which adds CustomScript as 2.
    /// </summary>
    public enum ActionListSource
    {
        InScene,
        AssetFile
    }

    /// <summary>
    /// Off is 0 and so is the value of an unassigned field.
    /// </summary>
    public enum LipSyncMode
    {
        Off,
        FromSpeechText,
        ReadPamelaFile,
        ReadSapiFile,
		ReadPapagayoFile,
		FaceFX,
        Salsa2D
    }

    public enum LipSyncOutput
    {
        Portrait,
        PortraitAndGameObject,
        GameObjectTexture
    }

    public enum ActionListEditorScrollWheel
    {
        PansWindow, ZoomsWindow
    }

    public enum ActionListType
    {
        PauseGameplay,
        RunInBackground
    }

    public enum DragMode
    {
        LockToTrack,
        RotateOnly,
        MoveAlongPlane
    }

    public enum FilterInventoryItem
    {
        Name,
        Category
    }

    /// <summary>
    /// No is 0, so an unassigned LoadingGame field reads as No.
    /// </summary>
    public enum LoadingGame
    {
        No,
        InSameScene,
        InNewScene,
        JustSwitchingPlayer
    }

    /// <summary>
    /// All is the last member, at 5, after the five single filters at 0–4.
    /// </summary>
    public enum FilterSpeechLine
    {
        Type,
        Text,
        Scene,
        Speaker,
        Description,
        All
    }

    public enum AC_NavigationMethod
    {
        UnityNavigation,
        meshCollider,
        PolygonCollider
    }

    #endregion

    #region E_OBJECT

    public enum DragRotationType
    {
        None,
        Roll,
        Screw
    }

    public enum AC_PathType
    {
        Loop, PingPong, ForwardOnly, IsRandom
    }

    public enum FirstPersonTouchScreen
    {
        TouchControlsTurningOnly,
        OneTouchToMoveAndTurn,
        OneTouchToTurnAndTwoTouchesToMove
    }

    /// <summary>
    /// On is listed first, so it is 0 and is the value of any unassigned AC_OnOff field.
    /// </summary>
    public enum AC_OnOff
    {
        On,
        Off
    }

    /// <summary>
    /// None takes 0, so Up through Right are 1–4. This differs from CharDirection, where Up is 0,
    /// so an int cast between the two shifts every direction.
    /// </summary>
    public enum AC_Direction
    {
        None, Up, Down, Left, Right
    }

    public enum AlignDragMovement
    {
        AlignToCamera,
        AlignToPlane
    }

    #endregion

    #region E_MENU

    /// <summary>
    /// Grid is 2, after Horizontal (0) and Vertical (1).
    /// </summary>
    public enum ElementOrientation
    {
        Horizontal, Vertical, Grid
    }

    #endregion
}
