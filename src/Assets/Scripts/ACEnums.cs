/*
 * Declares the enums and interfaces the AC namespace uses for its options, modes and states, plus
 * four small interfaces for save hooks, state changes and translation. Every enum member has an
 * explicit integer value, so reordering or inserting members leaves existing numbers unchanged,
 * while renumbering changes what any stored or cast integer maps to. A field of any of these enum
 * types that is never assigned holds 0, so the member set to 0 acts as its default.
 */
namespace AC
{
    /// <summary>
    /// None is 0, so an unassigned field of this type means no flipping; the two mirror members are
    /// the only other named values.
    /// </summary>
    public enum AC_2DFrameFlipping
    {
        None = 0,
        LeftMirrorsRight = 1,
        RightMirrorsLeft = 2,
    }

    /// <summary>
    /// Seven members numbered 0 to 6; casting any other int to this type gives a value that matches
    /// no member, and a switch over the names would fall through it.
    /// </summary>
    public enum AC_ButtonClickType
    {
        TurnOffMenu = 0,
        Crossfade = 1,
        OffsetElementSlot = 2,
        RunActionList = 3,
        CustomScript = 4,
        OffsetJournal = 5,
        SimulateInput = 6,
    }

    public enum AC_CycleType
    {
        Language = 0,
        CustomScript = 1,
        Variable = 2,
    }

    /// <summary>
    /// None sits at 0 ahead of the four directions, so a default field points nowhere rather than
    /// Up.
    /// </summary>
    public enum AC_Direction
    {
        None = 0,
        Up = 1,
        Down = 2,
        Left = 3,
        Right = 4,
    }

    /// <summary>
    /// Shares member names with ConversationDisplayType but not their numbers: here IconOnly is 0
    /// and TextOnly is 1, there the two are swapped. Converting between the two types through int
    /// therefore turns icon-only into text-only and back, while IconAndText is 2 in both.
    /// </summary>
    public enum AC_DisplayType
    {
        IconOnly = 0,
        TextOnly = 1,
        IconAndText = 2,
    }

    public enum AC_GraphicType
    {
        Normal = 0,
        DialoguePortrait = 1,
        DocumentTexture = 2,
    }

    public enum AC_InputType
    {
        AlphaNumeric = 0,
        NumbericOnly = 1,
        AllowSpecialCharacters = 2,
    }

    public enum AC_InteractionMethod
    {
        ContextSensitive = 0,
        ChooseInteractionThenHotspot = 1,
        ChooseHotspotThenInteraction = 2,
        CustomScript = 3,
    }

    public enum AC_InventoryBoxType
    {
        Default = 0,
        HotspotBased = 1,
        CustomScript = 2,
        DisplaySelected = 3,
        DisplayLastSelected = 4,
        Container = 5,
        CollectedDocuments = 6,
    }

    public enum AC_LabelType
    {
        Normal = 0,
        Hotspot = 1,
        DialogueLine = 2,
        DialogueSpeaker = 3,
        GlobalVariable = 4,
        ActiveSaveProfile = 5,
        InventoryProperty = 6,
        DocumentTitle = 7,
    }

    public enum AC_NavigationMethod
    {
        UnityNavigation = 0,
        meshCollider = 1,
        PolygonCollider = 2,
        Custom = 3,
    }

    /// <summary>
    /// On is 0 and Off is 1, so an unassigned field reads as On, and the int value cannot be read
    /// directly as a 1-means-on flag.
    /// </summary>
    public enum AC_OnOff
    {
        On = 0,
        Off = 1,
    }

    public enum AC_PathType
    {
        Loop = 0,
        PingPong = 1,
        ForwardOnly = 2,
        IsRandom = 3,
        ReverseOnly = 4,
    }

    public enum AC_PositionType
    {
        Centred = 0,
        Aligned = 1,
        Manual = 2,
        FollowCursor = 3,
        AppearAtCursorAndFreeze = 4,
        OnHotspot = 5,
        AboveSpeakingCharacter = 6,
        AbovePlayer = 7,
    }

    /// <summary>
    /// A separate list from AC_PositionType with its own numbering: Aligned is 1 there but 0 here,
    /// so the two types are not interchangeable through int.
    /// </summary>
    public enum AC_PositionType2
    {
        Aligned = 0,
        AbsolutePixels = 1,
        RelativeToMenuSize = 2,
    }

    public enum AC_SaveListType
    {
        Save = 0,
        Load = 1,
        Import = 2,
    }

    public enum AC_ShiftInventory
    {
        ShiftPrevious = 0,
        ShiftNext = 1,
    }

    public enum AC_SizeType
    {
        Automatic = 0,
        Manual = 1,
        AbsolutePixels = 2,
    }

    public enum AC_SliderType
    {
        Speech = 0,
        Music = 1,
        SFX = 2,
        CustomScript = 3,
        FloatVariable = 4,
    }

    public enum AC_TextType
    {
        Speech = 0,
        Hotspot = 1,
        DialogueOption = 2,
        InventoryItem = 3,
        CursorIcon = 4,
        MenuElement = 5,
        HotspotPrefix = 6,
        JournalEntry = 7,
        InventoryItemProperty = 8,
        Variable = 9,
        Character = 10,
        Document = 11,
        Custom = 12,
    }

    public enum AC_TimerType
    {
        Conversation = 0,
        QuickTimeEventProgress = 1,
        QuickTimeEventRemaining = 2,
        LoadingProgress = 3,
    }

    public enum AC_ToggleType
    {
        Subtitles = 0,
        CustomScript = 1,
        Variable = 2,
    }

    /// <summary>
    /// Twenty members numbered 0 to 19, with Custom last at 19. C# accepts duplicate enum values,
    /// so a new member given an existing number compiles silently and becomes indistinguishable
    /// from that member.
    /// </summary>
    public enum ActionCategory
    {
        ActionList = 0,
        Camera = 1,
        Character = 2,
        Container = 3,
        Dialogue = 4,
        Document = 5,
        Engine = 6,
        Hotspot = 7,
        Input = 8,
        Inventory = 9,
        Menu = 10,
        Moveable = 11,
        Object = 12,
        Player = 13,
        Save = 14,
        Scene = 15,
        Sound = 16,
        ThirdParty = 17,
        Variable = 18,
        Custom = 19,
    }

    public enum ActionListEditorScrollWheel
    {
        PansWindow = 0,
        ZoomsWindow = 1,
    }

    public enum ActionListSource
    {
        InScene = 0,
        AssetFile = 1,
    }

    public enum ActionListType
    {
        PauseGameplay = 0,
        RunInBackground = 1,
    }

    public enum AlignDragMovement
    {
        AlignToCamera = 0,
        AlignToPlane = 1,
    }

    public enum AlignType
    {
        YAxisOnly = 0,
        CopyFullRotation = 1,
    }

    public enum AngleSnapping
    {
        None = 0,
        NinetyDegrees = 1,
        FortyFiveDegrees = 2,
    }

    /// <summary>
    /// PlayCustom is 0 here, 1 in AnimMethodMecanim and 2 in AnimMethodCharMecanim, while
    /// BlendShape is 2 in both this enum and AnimMethodMecanim, so values have to be mapped by name
    /// between these three enums.
    /// </summary>
    public enum AnimMethod
    {
        PlayCustom = 0,
        StopCustom = 1,
        BlendShape = 2,
    }

    public enum AnimMethodCharMecanim
    {
        ChangeParameterValue = 0,
        SetStandard = 1,
        PlayCustom = 2,
    }

    public enum AnimMethodMecanim
    {
        ChangeParameterValue = 0,
        PlayCustom = 1,
        BlendShape = 2,
    }

    public enum AnimPlayMode
    {
        PlayOnce = 0,
        PlayOnceAndClamp = 1,
        Loop = 2,
    }

    /// <summary>
    /// Has no member for 0. Its two values copy PlayOnceAndClamp and Loop from AnimPlayMode, so an
    /// int cast from one type to the other keeps its meaning, but an unassigned field holds 0,
    /// which names nothing here.
    /// </summary>
    public enum AnimPlayModeBase
    {
        PlayOnceAndClamp = 1,
        Loop = 2,
    }

    public enum AnimStandard
    {
        Idle = 0,
        Walk = 1,
        Run = 2,
        Talk = 3,
    }

    public enum AnimatedCameraType
    {
        PlayWhenActive = 0,
        SyncWithTargetMovement = 1,
    }

    public enum AnimationEngine
    {
        Legacy = 0,
        Sprites2DToolkit = 1,
        SpritesUnity = 2,
        Mecanim = 3,
        SpritesUnityComplex = 4,
        Custom = 5,
    }

    /// <summary>
    /// Values run 0 to 14 with no gaps, so the next free number is 15.
    /// </summary>
    public enum AppearType
    {
        Manual = 0,
        MouseOver = 1,
        DuringConversation = 2,
        OnInputKey = 3,
        OnInteraction = 4,
        OnHotspot = 5,
        WhenSpeechPlays = 6,
        DuringGameplay = 7,
        OnContainer = 8,
        WhileLoading = 9,
        DuringCutscene = 10,
        WhileInventorySelected = 11,
        ExceptWhenPaused = 12,
        DuringGameplayAndConversations = 13,
        OnViewDocument = 14,
    }

    public enum ArrowPromptType
    {
        KeyOnly = 0,
        ClickOnly = 1,
        KeyAndClick = 2,
    }

    public enum AutoManual
    {
        Automatic = 0,
        Manual = 1,
    }

    public enum BoolCondition
    {
        EqualTo = 0,
        NotEqualTo = 1,
    }

    /// <summary>
    /// True is declared first but given 1, and False is 0, so (int)value matches the usual
    /// bool-to-int mapping and default(BoolValue) is False.
    /// </summary>
    public enum BoolValue
    {
        True = 1,
        False = 0,
    }

    /// <summary>
    /// Shares members 0 to 3 with CameraRotConstrainType, so those convert through int; value 4 is
    /// SideScrolling here but LookAtTarget there, and TargetHeight at 5 exists only here.
    /// </summary>
    public enum CameraLocConstrainType
    {
        TargetX = 0,
        TargetZ = 1,
        TargetAcrossScreen = 2,
        TargetIntoScreen = 3,
        SideScrolling = 4,
        TargetHeight = 5,
    }

    public enum CameraPerspective
    {
        TwoD = 0,
        TwoPointFiveD = 1,
        ThreeD = 2,
    }

    public enum CameraRotConstrainType
    {
        TargetX = 0,
        TargetZ = 1,
        TargetAcrossScreen = 2,
        TargetIntoScreen = 3,
        LookAtTarget = 4,
    }

    public enum CameraShakeEffect
    {
        Translate = 0,
        Rotate = 1,
        TranslateAndRotate = 2,
    }

    public enum CameraSplitOrientation
    {
        Horizontal = 0,
        Vertical = 1,
        Overlay = 2,
    }

    public enum CancelInteractions
    {
        CursorLeavesMenuOrHotspot = 0,
        CursorLeavesMenu = 1,
        ClickOffMenu = 2,
        ViaScriptOnly = 3,
    }

    public enum ChangeNavMeshMethod
    {
        ChangeNavMesh = 0,
        ChangeNumberOfHoles = 1,
    }

    public enum ChangeType
    {
        Enable = 0,
        Disable = 1,
    }

    public enum CharFaceType
    {
        Body = 0,
        Head = 1,
    }

    public enum CharState
    {
        Idle = 0,
        Custom = 1,
        Move = 2,
        Decelerate = 3,
    }

    public enum CharacterEvasion
    {
        None = 0,
        OnlyStationaryCharacters = 1,
        AllCharacters = 2,
    }

    public enum CharacterEvasionPoints
    {
        Four = 0,
        Eight = 1,
        Sixteen = 2,
    }

    public enum CheckVisState
    {
        InScene = 0,
        InCamera = 1,
    }

    public enum ChooseSceneBy
    {
        Number = 0,
        Name = 1,
    }

    public enum ConversationAction
    {
        ReturnToConversation = 0,
        Stop = 1,
        RunOtherConversation = 2,
    }

    /// <summary>
    /// TextOnly and IconOnly carry the numbers swapped relative to AC_DisplayType, so only a
    /// mapping by name keeps their meaning.
    /// </summary>
    public enum ConversationDisplayType
    {
        TextOnly = 0,
        IconOnly = 1,
        IconAndText = 2,
    }

    /// <summary>
    /// W is 0 and X, Y, Z follow at 1 to 3, so casting a Coord to int does not give the matching
    /// index for Unity's Vector4 or Quaternion indexers, where x is 0 and w is 3.
    /// </summary>
    public enum Coord
    {
        W = 0,
        X = 1,
        Y = 2,
        Z = 3,
    }

    public enum CraftingElementType
    {
        Ingredients = 0,
        Output = 1,
    }

    public enum CursorDisplay
    {
        Always = 0,
        OnlyWhenPaused = 1,
        Never = 2,
    }

    public enum CursorRendering
    {
        Software = 0,
        Hardware = 1,
    }

    public enum CycleUIBasis
    {
        Button = 0,
        Dropdown = 1,
    }

    public enum DebugWindowDisplays
    {
        Never = 0,
        EditorOnly = 1,
        EditorAndBuild = 2,
    }

    public enum DeleteProfileType
    {
        ActiveProfile = 0,
        SetSlotIndex = 1,
        SlotIndexFromVariable = 2,
        SetProfileID = 3,
    }

    public enum DirectMovementType
    {
        RelativeToCamera = 0,
        TankControls = 1,
    }

    public enum DirectTouchScreen
    {
        DragBased = 0,
        CustomInput = 1,
    }

    public enum DisplayActionsInEditor
    {
        ArrangedHorizontally = 0,
        ArrangedVertically = 1,
    }

    /// <summary>
    /// MakesPlayerRun is 0 here and in DoubleClickingHotspot, so both types default to it; their
    /// other two members differ by name.
    /// </summary>
    public enum DoubleClickMovement
    {
        MakesPlayerRun = 0,
        RequiredToWalk = 1,
        Disabled = 2,
    }

    public enum DoubleClickingHotspot
    {
        MakesPlayerRun = 0,
        TriggersInteractionInstantly = 1,
        DoesNothing = 2,
    }

    public enum DragElementType
    {
        EntireMenu = 0,
        SingleElement = 1,
    }

    public enum DragMode
    {
        LockToTrack = 0,
        RotateOnly = 1,
        MoveAlongPlane = 2,
    }

    public enum DragRotationType
    {
        None = 0,
        Roll = 1,
        Screw = 2,
    }

    public enum DragState
    {
        None = 0,
        Player = 1,
        Inventory = 2,
        PreInventory = 3,
        Menu = 4,
        ScreenArrows = 5,
        Moveable = 6,
        _Camera = 7,
    }

    public enum ElementOrientation
    {
        Horizontal = 0,
        Vertical = 1,
        Grid = 2,
    }

    public enum FadeType
    {
        fadeIn = 0,
        fadeOut = 1,
    }

    public enum FileAccessState
    {
        Before = 0,
        After = 1,
        Fail = 2,
    }

    public enum FilterSpeechLine
    {
        Type = 0,
        Text = 1,
        Scene = 2,
        Speaker = 3,
        Description = 4,
        ID = 5,
        All = 6,
    }

    public enum FirstPersonHeadBobMethod
    {
        BuiltIn = 0,
        CustomAnimation = 1,
        CustomScript = 2,
    }

    public enum FirstPersonTouchScreen
    {
        TouchControlsTurningOnly = 0,
        OneTouchToMoveAndTurn = 1,
        OneTouchToTurnAndTwoTouchesToMove = 2,
        CustomInput = 3,
    }

    public enum ForceGameplayCursor
    {
        None = 0,
        KeepLocked = 1,
        KeepUnlocked = 2,
    }

    public enum GameObjectParameterReferences
    {
        ReferencePrefab = 0,
        ReferenceSceneInstance = 1,
    }

    /// <summary>
    /// Normal is 0, so a GameState field starts as Normal; IStateChange.OnStateChange receives a
    /// value of this type.
    /// </summary>
    public enum GameState
    {
        Normal = 0,
        Cutscene = 1,
        DialogOptions = 2,
        Paused = 3,
    }

    public enum GameTextSorting
    {
        None = 0,
        ByID = 1,
        ByDescription = 2,
    }

    public enum GetVarMethod
    {
        EnteredValue = 0,
        GlobalVariable = 1,
        LocalVariable = 2,
        ComponentVariable = 3,
    }

    public enum GlobalLocal
    {
        Global = 0,
        Local = 1,
    }

    public enum Hand
    {
        Left = 0,
        Right = 1,
    }

    public enum HeadFacing
    {
        None = 0,
        Hotspot = 1,
        Manual = 2,
    }

    /// <summary>
    /// HighlightState has None at 0 and five members, while HighlightType has no None and starts
    /// with Enable at 0, so the two share no numbering.
    /// </summary>
    public enum HighlightState
    {
        None = 0,
        Normal = 1,
        Flash = 2,
        Pulse = 3,
        On = 4,
    }

    public enum HighlightType
    {
        Enable = 0,
        Disable = 1,
        PulseOnce = 2,
        PulseContinually = 3,
    }

    public enum HotspotDetection
    {
        MouseOver = 0,
        PlayerVicinity = 1,
        CustomScript = 2,
    }

    public enum HotspotIcon
    {
        Texture = 0,
        UseIcon = 1,
    }

    public enum HotspotIconDisplay
    {
        Never = 0,
        Always = 1,
        OnlyWhenHighlighting = 2,
        OnlyWhenFlashing = 3,
        ViaScriptOnly = 4,
    }

    public enum HotspotsInVicinity
    {
        NearestOnly = 0,
        CycleMultiple = 1,
        ShowAll = 2,
    }

    /// <summary>
    /// Implementers supply two parameterless void methods, PreSave and PostLoad; the interface
    /// holds no data.
    /// </summary>
    public interface ISave
    {
        void PreSave();
        void PostLoad();
    }

    /// <summary>
    /// Same shape as ISave but with different method names, so one class can implement both
    /// interfaces without the methods clashing.
    /// </summary>
    public interface ISaveOptions
    {
        void PreSaveOptions();
        void PostLoadOptions();
    }

    /// <summary>
    /// A single callback that receives the new GameState as its only argument.
    /// </summary>
    public interface IStateChange
    {
        void OnStateChange(GameState newGameState);
    }

    /// <summary>
    /// Both methods take an int index, so one implementer can expose several strings, each string
    /// and its translation ID looked up by the same index.
    /// </summary>
    public interface ITranslatable
    {
        string GetTranslatableString(int index);
        int GetTranslationID(int index);
    }

    public enum InputCheckType
    {
        Button = 0,
        Axis = 1,
        SingleTapOrClick = 2,
        DoubleTapOrClick = 3,
    }

    public enum InputMethod
    {
        MouseAndKeyboard = 0,
        KeyboardOrController = 1,
        TouchScreen = 2,
    }

    /// <summary>
    /// EqualTo and NotEqualTo have the same numbers, 0 and 1, as in BoolCondition, so those two
    /// convert between the types; LessThan and MoreThan exist only here.
    /// </summary>
    public enum IntCondition
    {
        EqualTo = 0,
        NotEqualTo = 1,
        LessThan = 2,
        MoreThan = 3,
    }

    public enum InteractionIcon
    {
        Use = 0,
        Examine = 1,
        Talk = 2,
    }

    public enum InteractionSource
    {
        InScene = 0,
        AssetFile = 1,
        CustomScript = 2,
    }

    /// <summary>
    /// Shares 0 and 1 (Use, Examine) with InteractionIcon, but value 2 is Inventory here and Talk
    /// there.
    /// </summary>
    public enum InteractionType
    {
        Use = 0,
        Examine = 1,
        Inventory = 2,
    }
}
