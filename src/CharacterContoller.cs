/*
 * Drives one wandering character inside a UI area: it assembles the character's sprites and part
 * offsets and moves it between random points with iTween. Start picks a random initial delay,
 * resolves the activity and size sprites, and builds the movement rectangle. Update counts down
 * that delay, then runs the handler for the current state each frame. ChangeState,
 * CreateStateList, StartChild and UpdateChild are virtual hooks, so the choice of the next state
 * lives in subclasses. Every tween calls CompleteHandler when it finishes, which calls ChangeState
 * again and keeps the loop going.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("MyScript/script/CharacterContoller")]
public class CharacterContoller : MonoBehaviour
{
    /// <summary>
    /// Holds per-character ids; every field starts at -1, so a value that was never set reads as
    /// -1.
    /// </summary>
    public class UniqueCharaData
    {
        public int id = -1;
        public int atlas_id = -1;
        public int color = -1;
        public int type = -1;
        public int type2 = -1;

        /// <summary>
        /// The four-argument form leaves type2 at its default of -1.
        /// </summary>
        public UniqueCharaData(int _id,int _atlas_id,int _color,int _type){
            id = _id;
            atlas_id = _atlas_id;
            color = _color;
            type = _type;
        }
        
        public UniqueCharaData(int _id,int _atlas_id,int _color,int _type,int _type2){
            id = _id;
            atlas_id = _atlas_id;
            color = _color;
            type = _type;
            type2 = _type2;
        }

    }
    //---------------------------------------------
    public int avatorID; //テスト用
    public UI2DSprite activityRect;
    public UI2DSprite characterSize;
    private UniqueCharaData[] uniqueCharaData = new UniqueCharaData[0];

    public static string[] CHARACTER_DETAIL_ID = {"a", "b","c","d"};
    public static string[] CHARACTER_DETAIL_COLOR_ID = {"r","g","b","o"};
    
    public class CharacterPatsPosition
    {
        /// <summary>
        /// The constructor's argument order is body, foot, weapon, weapon rotation, weapon2,
        /// weapon2 rotation, special, left foot root, which differs from the order of the
        /// properties below, so new table rows must follow this signature.
        /// </summary>
        public CharacterPatsPosition(Vector3 _body, Vector3 _foot,Vector3 _weapon,Vector3 _rot_weapon, Vector3 _weapon2,Vector3 _rot_weapon2, Vector3 _special,Vector3 _footLeftRoot)
        {
            pos_body = _body;
            pos_foot = _foot;
            pos_weapon = _weapon;
            pos_weapon2 = _weapon2;
            pos_special = _special;
            rot_weapon = _rot_weapon;
            rot_weapon2 = _rot_weapon2;
            footLeftRoot = _footLeftRoot;
        }
        /// <summary>
        /// All positions are local offsets applied to named child transforms, and the rot_ values
        /// are local Euler angles in degrees.
        /// </summary>
        public Vector3 pos_body { get; set; }
        public Vector3 pos_foot { get; set; }
        public Vector3 pos_weapon { get; set; }

        public Vector3 rot_weapon { get; set; }

        public Vector3 pos_weapon2 { get; set; }
        public Vector3 rot_weapon2 { get; set; }
        public Vector3 pos_special { get; set; }

        public Vector3 footLeftRoot { get; set; }

    };
    /// <summary>
    /// SetCharacterSprite indexes this table directly by character id, so its 34 rows allow ids 0
    /// to 33, and any larger id throws.
    /// </summary>
    public static CharacterPatsPosition[] PARTSPOS = new CharacterPatsPosition[]
    {
        new CharacterPatsPosition(new Vector3(0f,0f,0f),new Vector3(0f,0f,0f),new Vector3(0f,0f,0f),new Vector3(0F,0F,0F),new Vector3(0f,0f,0f),new Vector3(0F,0F,0F),new Vector3(0f,0f,0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas01
        new CharacterPatsPosition(new Vector3(-30.2f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-279.7f,-196.2f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(-79.9f,-285.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas02
        new CharacterPatsPosition(new Vector3(-26.6f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-27.1f,-167.2f,0.0f),new Vector3(-27.8f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas03
        new CharacterPatsPosition(new Vector3(-73.2f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas04
        new CharacterPatsPosition(new Vector3(-49.36f, -22.4f, 0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-172.5f,-152.8f,0.0f),new Vector3(0f,0f,-2.800018f),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas05
        new CharacterPatsPosition(new Vector3(-37.0f, -44.58f, 0f),new Vector3(10.25f,0.0f,0.0f),new Vector3(-175.8f,-73.4f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(-28.49f,-140.9f,0f)), //acharacterAtlas06
        new CharacterPatsPosition(new Vector3(-49.6f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas07
        new CharacterPatsPosition(new Vector3(-36.3f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(3.2f,-142.7f,0f)), //acharacterAtlas08
        new CharacterPatsPosition(new Vector3(-84.11f, -44.3f, 0f),new Vector3(-31.0f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(-35.79f,-140.9f,0f)), //acharacterAtlas09
        new CharacterPatsPosition(new Vector3(-56.85f,-64.1f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-135.4f,-56.1f,0.0f),new Vector3(0F,0F,0F),new Vector3(-38.2f,-280.88f,0.0f),new Vector3(0,0,0),new Vector3(0.0f,0.0f,0.0f),new Vector3(-30.7f,-140.9f,0f)), //acharacterAtlas10
        new CharacterPatsPosition(new Vector3(-70.4f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(4.9f,-115.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas11
        new CharacterPatsPosition(new Vector3(-26.4f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas12
        new CharacterPatsPosition(new Vector3(-46.96f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-208.4f,-96.2f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas13
        new CharacterPatsPosition(new Vector3(-26.22f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-189.3f,-122.5f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas14
        new CharacterPatsPosition(new Vector3(-71.54f,-25.01f,0.0f),new Vector3(18.18f,0.0f,0.0f),new Vector3(69.0f,9.8f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(-37f,-131f,0f)), //acharacterAtlas15
        new CharacterPatsPosition(new Vector3(-78.22f, -34.25f, 0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-188.0f,-80.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(-31.25f,-140.9f,0f)), //acharacterAtlas16
        new CharacterPatsPosition(new Vector3(-60.0f,-25.38f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-93.5f,26.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas17
        new CharacterPatsPosition(new Vector3(-54.8f,-19.61f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-197.0f,-86.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(-35.78f,-135.77f,0f)), //acharacterAtlas18
        new CharacterPatsPosition(new Vector3(0f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-376.4f,-53.2f,0.0f),new Vector3(0F,0F,0F),new Vector3(-75.6f,-312.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas19
        new CharacterPatsPosition(new Vector3(-56.0f,-13.24f,0.0f),new Vector3(17.82f,0.0f,0.0f),new Vector3(-212.0f,-42.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(-75.6f,-312.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(-55.45f,-138f,0f)), //acharacterAtlas20
        new CharacterPatsPosition(new Vector3(-56.0f,-13.24f,0.0f),new Vector3(17.82f,0.0f,0.0f),new Vector3(-213.0f,-55.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(-75.6f,-312.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(-55.45f,-138f,0f)), //acharacterAtlas21
        new CharacterPatsPosition(new Vector3(-60.0f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-173.0f,26.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas22
        new CharacterPatsPosition(new Vector3(-84.45f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-161.0f,-52.2f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas23
        new CharacterPatsPosition(new Vector3(0f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-54.6f,-223.2f,0.0f),new Vector3(0F,0F,96.9F),new Vector3(0f,0f,0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas24
        new CharacterPatsPosition(new Vector3(-70.6f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-296.3f,-9.44f,0.0f),new Vector3(0F,0F,0F),new Vector3(-77.0f,-291.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas25
        new CharacterPatsPosition(new Vector3(-30.0f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-319.8f,-39.9f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas26
        new CharacterPatsPosition(new Vector3(-58.43f,-7f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-136.2f,-142.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas27
        new CharacterPatsPosition(new Vector3(-33.2f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas28
        new CharacterPatsPosition(new Vector3(0f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas29
        new CharacterPatsPosition(new Vector3(0f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas30
        new CharacterPatsPosition(new Vector3(-69.8f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-41.7f,67.1f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas31
        new CharacterPatsPosition(new Vector3(-69.8f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-41.7f,67.1f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas32
        new CharacterPatsPosition(new Vector3(-69.8f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-41.7f,67.1f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)), //acharacterAtlas33
        new CharacterPatsPosition(new Vector3(-69.8f,0.0f,0.0f),new Vector3(0.0f,0.0f,0.0f),new Vector3(-73.37f,-155.3f,0.0f),new Vector3(0F,0F,-3.06f),new Vector3(0.0f,0.0f,0.0f),new Vector3(0F,0F,0F),new Vector3(0.0f,0.0f,0.0f),new Vector3(7.8f,-140.9f,0f)) //acharacterAtlas34
    };

    //---------------------------------------------

    public bool autoControll = true;
    /// <summary>
    /// The inspector value is only the upper bound of the first delay: Start replaces it with a
    /// random value from 1 up to this bound, and Update then counts it down to below zero.
    /// </summary>
    public float waitTime = 2f;

        
    /// <summary>
    /// Update dispatches WAIT, MOVE, FADEIN and FADEOUT; a JUMP state gets no handler there, and
    /// only UpdateChild runs for it.
    /// </summary>
    public enum STATE
    {
        WAIT,
        MOVE,
        FADEIN,
        FADEOUT,
        JUMP
    };
    public STATE state;
    public STATE nextState;
    /// <summary>
    /// Reused iTween argument table; MovePosition clears and refills it on every move instead of
    /// allocating a new one.
    /// </summary>
    private Hashtable move_data = new Hashtable();

    /// <summary>
    /// The four lists start empty; CreateStateList, which Start calls before StartChild, is the
    /// hook for filling them.
    /// </summary>
    public class StateList{
        public System.Collections.Generic.List<STATE> nowState = new System.Collections.Generic.List<STATE>();
        public System.Collections.Generic.List<STATE> fadeinState = new System.Collections.Generic.List<STATE>();
        public System.Collections.Generic.List<STATE> fadeoutState = new System.Collections.Generic.List<STATE>();
        public System.Collections.Generic.List<STATE> normalState = new System.Collections.Generic.List<STATE>();
    }
    public StateList stateList = new StateList();

    /// <summary>
    /// The code that changes state must set this to true, or FuncWait and FuncMove skip their
    /// one-time setup for the new state.
    /// </summary>
    protected bool initFlag;
    /// <summary>
    /// Movement bounds built in Start from the activity and size sprites; SetNextPosition picks
    /// targets inside it.
    /// </summary>
    Rect rect;
    /// <summary>
    /// Number of seconds that FuncWait waits before it asks for the next state.
    /// </summary>
    public int WaitCountMax = 2;
    private float waitCount;
    /// <summary>
    /// Shared scratch vectors: SetNextPosition uses them for the distance, then MovePosition reuses
    /// workVec for the facing angles, so the distance must be computed before the move starts.
    /// </summary>
    Vector3 workVec = new Vector3(0f, 0f, 0f);
    Vector3 workVec2 = new Vector3(0f, 0f, 0f);

    protected int step;

    void Start()
    {
        // With the default bound of 2, the first move starts after a random delay between 1 and 2
        // seconds.
        waitTime = Random.Range(1.0f, waitTime);
        if (activityRect == null)
        {
            // Lookup by object name runs only when nothing was assigned in the inspector, so an
            // assigned reference always wins.
            GameObject rectObject = GameObject.Find("ActivityRect");
            if (rectObject != null)
            {
                activityRect = rectObject.GetComponent<UI2DSprite>();
            }
        }
        if (characterSize == null)
        {
            // Expects a child named Size; if it is absent, the chained GetComponent call throws.
            characterSize = transform.FindChild("Size").GetComponent<UI2DSprite>();
        }
        // The rectangle must exist before any state handler runs, because SetNextPosition reads
        // it.
        rect = CommonN.CreateRect(activityRect, characterSize, 0f, 60f);
        // Order matters: state lists are built before the subclass hook StartChild runs.
        CreateStateList();
        StartChild();
    }

    /// <summary>
    /// Loads the atlas for one character, fills the six part sprites, and places and rotates the
    /// parts from PARTSPOS.
    /// </summary>
    public void SetCharacterSprite(int _id,bool _player_flg = false){

        // A nonzero avatorID overrides the requested id, so every call shows that one character.
        if(avatorID != 0){
            _id = avatorID;
        }
        string append = string.Empty;
        // Ids 32 and 33 get a random colour suffix on the atlas name and a random body variant;
        // for example, id 32 with picks "g" and "b" loads "Character/aCharacterAtlas32g" and uses
        // body sprite "chara_32_1b".
        if (_id == 32 || _id == 33)
        {
            string[] id = { "r", "g", "b", "o" };
            int rand = Random.Range(0, id.Length);
            append = id[rand];
        }
        string appendBody = string.Empty;
        if (_id == 32 || _id == 33)
        {
            string[] id = { "a","b"};
            int rand = Random.Range(0, id.Length);
            appendBody = id[rand];
        }
        //-------------------------------------------
        Sprite[] sprites = Resources.LoadAll<Sprite>("Character/aCharacterAtlas" + _id + append);
        // Sprite names use a two-digit id, while the atlas path above does not: id 5 loads
        // "aCharacterAtlas5" and looks for "chara_05_0" and so on.
        string chara_number = _id.ToString().PadLeft(2, '0');
        UI2DSprite[] uI2DSprites = new UI2DSprite[6];
        uI2DSprites[0] = SetSprite(sprites, "Body/BodyRoot/Body/Weapon", "chara_" + chara_number + "_0");
        uI2DSprites[1] = SetSprite(sprites, "Body/BodyRoot/Body", "chara_" + chara_number + "_1"+appendBody);
        uI2DSprites[2] = SetSprite(sprites, "Body/Food/LeftRoot/Left", "chara_" + chara_number + "_2");
        uI2DSprites[3] = SetSprite(sprites, "Body/Food/RightRoot/Right", "chara_" + chara_number + "_3");
        uI2DSprites[4] = SetSprite(sprites, "Body/BodyRoot/Body/Weapon2", "chara_" + chara_number + "_4");
        uI2DSprites[5] = SetSprite(sprites, "Body/Special", "chara_" + chara_number + "_5");


        // Positions come from PARTSPOS[_id] after any avatorID override, so that id must also fall
        // within 0 to 33.
        SetPartsPositon("Body/BodyRoot/Body/Weapon", PARTSPOS[_id].pos_weapon);
        SetPartsRotation("Body/BodyRoot/Body/Weapon", PARTSPOS[_id].rot_weapon);
        SetPartsPositon("Body/BodyRoot/Body/Weapon2", PARTSPOS[_id].pos_weapon2);
        SetPartsRotation("Body/BodyRoot/Body/Weapon2", PARTSPOS[_id].rot_weapon2);
        SetPartsPositon("Body/BodyRoot/Body", PARTSPOS[_id].pos_body);
        SetPartsPositon("Body/Food", PARTSPOS[_id].pos_foot);
        SetPartsPositon("Body/Special", PARTSPOS[_id].pos_special);
        SetPartsPositon("Body/Food/LeftRoot", PARTSPOS[_id].footLeftRoot);



        // Each part that got a component is resized through CommonN.SetDimensions with a factor of
        // 1 after its sprite is assigned.
        foreach (UI2DSprite sprite in uI2DSprites)
        {
            if (sprite != null)
            {
                CommonN.SetDimensions(sprite, 1f);
            }
        }
    }

    /// <summary>
    /// Returns one entry of _rand: the entry at _fix when it is given, otherwise a random entry
    /// from the first _len entries (the whole array by default); for example, {"r","g","b","o"}
    /// with _len 2 yields "r" or "g", since the integer Random.Range excludes its upper bound.
    /// </summary>
    public string GetSpriteID(string[] _rand,int _fix = -1,int _len = -1){
        if(_rand == null){
            return string.Empty;
        }
        if(_fix != -1){
            // _fix must be a valid index into _rand.
            return _rand[_fix];
        }
        if(_len == -1){
            _len = _rand.Length;
        }
        int rand = Random.Range(0, _len);
        return _rand[rand];
    }

    /// <summary>
    /// Finds the child at _path and assigns the sprite matched by name from the loaded atlas; the
    /// component is returned so the caller can resize it later.
    /// </summary>
    UI2DSprite SetSprite(Sprite[] _sprites, string _path, string _name)
    {
        UI2DSprite character = transform.FindChild(_path).GetComponent<UI2DSprite>();

        character.sprite2D = CommonN.SerchSpriteByName(_sprites, _name);

        return character;
    }

    void SetPartsPositon(string _path, Vector3 _vec)
    {
        // Throws if no child exists at _path, so the part hierarchy must match these paths.
        transform.FindChild(_path).localPosition = _vec;
    }
    void SetPartsRotation(string _path, Vector3 _vec)
    {
        transform.FindChild(_path).localEulerAngles = _vec;
    }


    /// <summary>
    /// Does nothing while autoControll is false, and even UpdateChild is skipped then.
    /// </summary>
    void Update()
    {
        if (autoControll == false)
        {
            return;
        }
        // The first countdown calls ChangeState exactly once, on the frame it drops below zero;
        // after that waitTime stays negative and the state dispatch runs every frame.
        if (waitTime >= 0f)
        {
            waitTime -= Time.deltaTime;
            if (waitTime < 0f)
            {
                ChangeState();
            }
            return;
        }
        
        switch (state)
        {
            case STATE.WAIT:
                FuncWait();
                break;
            case STATE.MOVE:
                FuncMove();
                break;
            // Fade states move in the same way as MOVE; only the state that ChangeState picks
            // afterwards can differ.
            case STATE.FADEIN:
                FuncMove();
                break;
            case STATE.FADEOUT:
                FuncMove();
                break;
        }
        // Runs after the state handler, and only once the initial delay has passed.
        UpdateChild();
    }
    /// <summary>
    /// Hook that Start calls last, after the rectangle and state lists exist.
    /// </summary>
    public virtual void StartChild()
    {
        Logger.Log("RRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRRR");
    }
    public virtual void UpdateChild()
    {
        Logger.Log("UpdateChild-----------------------------------------------------------------------------------------------------------------");
    }
    /// <summary>
    /// Hook for filling stateList, called from Start before StartChild.
    /// </summary>
    protected virtual void CreateStateList()
    {
    }
    /**
    * 状態を遷移する
    */
    protected virtual void ChangeState()
    {
    }

    /// <summary>
    /// Counts WaitCountMax seconds from the frame initFlag was set; once waitCount drops below
    /// zero, ChangeState is called on every frame until initFlag is set again.
    /// </summary>
    void FuncWait()
    {
        if (initFlag)
        {
            initFlag = false;
            waitCount = WaitCountMax;
        }

        waitCount -= Time.deltaTime;
        if (waitCount < 0f)
        {
            ChangeState();
        }
    }
    /// <summary>
    /// Starts one tween per state entry; the per-frame movement is left to iTween, and the tween's
    /// completion callback advances the state.
    /// </summary>
    void FuncMove()
    {
        if (initFlag)
        {
            initFlag = false;
            SetNextPosition(3f);

        }
    }
    void FuncAction()
    {
        if (initFlag)
        {
            initFlag = false;
            SetNextPosition(3f);

        }
    }

    /// <summary>
    /// A zero for _x or _y means a random coordinate, so an explicit target of exactly 0 cannot be
    /// requested. Duration is distance / 100 / _speed; for example, 600 units at speed 3 take 600 /
    /// 100 / 3 = 2 seconds.
    /// </summary>
    public void SetNextPosition(float _speed = 3f, float _x = 0f, float _y = 0f, iTween.EaseType _type = iTween.EaseType.linear)
    {
        float x = _x;
        float y = _y;
        if (x == 0f)
        {
            x = Random.Range(rect.x, rect.x + rect.width);
        }
        if (y == 0f)
        {
            // Picks y between the rectangle's y and y minus its height, which is a band below
            // rect.y.
            y = Random.Range(rect.y, rect.y - rect.height);
        }
        workVec.Set(transform.localPosition.x, transform.localPosition.y, 0f);
        workVec2.Set(x, y, 0f);

        float distance = Vector3.Distance(workVec, workVec2);

        MovePosition(this.gameObject, x, y, distance / 100f / _speed, _type);

    }


    void MovePosition(GameObject _target_object, float _x, float _y, float _time, iTween.EaseType _type)
    {
        // The sign of the difference sets the facing: a target to the right (negative difference)
        // turns the character 180 degrees about Y, a target to the left resets the angles to 0,
        // and an equal x keeps the current angles.
        float direction = this.transform.localPosition.x - _x;
        if (direction == 0)
        {
            workVec = transform.localEulerAngles;

        }
        else if (direction < 0)
        {
            workVec.Set(0f, 180f, 0f);
        }
        else
        {
            workVec.Set(0f, 0f, 0f);
        }
        transform.localEulerAngles = workVec;

        move_data.Clear();
        // Coordinates are local to the parent, matching the localPosition used to measure
        // distance.
        move_data.Add("islocal", true);
        move_data.Add("easeType", _type);
        move_data.Add("x", _x);
        move_data.Add("y", _y);
        move_data.Add("time", _time);
        // iTween calls this method by name on the moved object, which here is this character, so
        // renaming CompleteHandler stops the state loop.
        move_data.Add("oncomplete", "CompleteHandler");

        iTween.MoveTo(_target_object, move_data);
    }

    /// <summary>
    /// Unity's Destroy removes the whole character object at the end of the current frame.
    /// </summary>
    public void DeleteCharacter()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Public so that iTween's completion message can reach it; every finished move hands control
    /// back to ChangeState.
    /// </summary>
    public void CompleteHandler()
    {
        ChangeState();
    }
}
