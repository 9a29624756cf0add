using System;
using System.Collections;
using UnityEngine;

[System.Serializable()]
public class AudioClipPlayer : MonoBehaviour
{
    /// <summary>
    /// Set by Play; Update starts counting down only while this is true, so a player that was
    /// queued but never played stays in the shared list.
    /// </summary>
    public bool mHasStarted;
    /// <summary>
    /// The list is shared with other players and passed in by Queue. Each player adds itself there
    /// and takes itself out again in Remove or when its clip ends.
    /// </summary>
    public System.Collections.Generic.List<AudioClipPlayer> mSourceList;
    /// <summary>
    /// Seconds left before self-removal. Play sets it to the clip length and Update lowers it each
    /// frame.
    /// </summary>
    public float mCounter;
    public int mPrio;
    public AudioClip mClip;

    /// <summary>
    /// Must run before Play or Remove, because both use mClip or mSourceList and neither is set
    /// anywhere else. Calling it twice adds this player to the list twice, while Remove and Update
    /// each take out only one entry.
    /// </summary>
    public void Queue(AudioClip clip, System.Collections.Generic.List<AudioClipPlayer> sourceList, int prio)
    {
        this.mClip = clip;
        this.mSourceList = sourceList;
        this.mSourceList.Add(this);
        this.mPrio = prio;
    }

    /// <summary>
    /// Plays the clip without interrupting the AudioSource and arms the countdown. For example, a
    /// 2.5 second clip makes Update remove and destroy this player after about 2.5 seconds of frame
    /// time.
    /// </summary>
    public void Play()
    {
        this.GetComponent<AudioSource>().PlayOneShot(mClip);
        this.mHasStarted = true;
        this.mCounter = mClip.length;
    }

    /// <summary>
    /// Cuts the sound short. Unlike the countdown path in Update, it stops the AudioSource before
    /// leaving the list and destroying the object.
    /// </summary>
    public void Remove()
    {
        this.GetComponent<AudioSource>().Stop();
        this.mSourceList.Remove(this);
        Destroy(gameObject);
    }

    public int Prio()
    {
        return this.mPrio;
    }

    public bool HasStarted()
    {
        return this.mHasStarted;
    }

    public void Start()
    {
    }

    public void Update()
    {
        if (this.mHasStarted)
        {
            this.mCounter -= Time.deltaTime;
            // Written as "not greater than zero", so the player is removed once the countdown
            // reaches zero or goes below it.
            if (!(this.mCounter > 0))
            {
                this.mSourceList.Remove(this);
                Destroy(this.gameObject);
            }
        }
    }
}

[System.Serializable()]
public class DigChest : MonoBehaviour
{
    /// <summary>
    /// Taken from the first Animation found on this object or its children, which must hold clips
    /// named "open" and "closed".
    /// </summary>
    private Animation animator;
    private Transform myTransform;
    /// <summary>
    /// Scale on the x axis at Awake. Open restores it on every axis, so a non-uniform starting
    /// scale would become uniform.
    /// </summary>
    private float defaultScale;
    /// <summary>
    /// Turns off the idle wobble in Update and makes any later call to Open end at once.
    /// </summary>
    private bool open;
    public Transform[] contents;
    public Transform treasure;
    public Transform treasurePickUpEffect;
    public Transform openEffect;
    public Transform textObject;
    private Transform reward;

    public void Awake()
    {
        this.animator = (Animation)this.gameObject.GetComponentInChildren(typeof(Animation));
        // "open" plays once and ends on its last frame; "closed" loops on layer 1.
        this.animator.GetComponent<Animation>()["open"].clip.wrapMode = WrapMode.Once;
        this.animator.GetComponent<Animation>()["open"].speed = 1;
        this.animator.GetComponent<Animation>()["closed"].clip.wrapMode = WrapMode.Loop;
        this.animator.GetComponent<Animation>()["closed"].speed = 1;
        this.animator.GetComponent<Animation>()["closed"].layer = 1;
        this.myTransform = this.transform;
        this.defaultScale = this.myTransform.localScale.x;
    }

    public void Update()
    {
        if (!this.open)
        {
            // PingPong gives a value from 0 to 8 and back, so the chest rocks between -4 and +4
            // degrees about z. Each one-way swing takes 0.4 seconds (8 / 20).
            float num = Mathf.PingPong((Time.time * 20), 8);
            this.myTransform.rotation = Quaternion.Euler(0, 0, (-4 + num));
        }
    }

    /// <summary>
    /// Coroutine that opens the chest, lifts the reward towards the camera, pays out treasure,
    /// waits for the controller's return to the progression screen, and then destroys the chest.
    /// The tool argument is either the Treasure value or an index into contents.
    /// </summary>
    public IEnumerator Open(DigController controller, int tool)
    {
        if (this.open)
        {
            yield break;
        }

        Transform openFX = Instantiate(this.openEffect, this.transform.position + new Vector3(0, 0.5f, 0), this.transform.rotation);
        float targetScale;
        float pivotOffset = 0f;
        // Treasure starts at scale 0.5 and grows towards 1.5. Any other reward starts at 0.35,
        // grows towards 0.5 and drifts 0.3 along x and z.
        if (tool == (int)DigLevelContent.Treasure)
        {
            this.reward = Instantiate(this.treasure, this.myTransform.position + new Vector3(0, 0.3f, 0), Quaternion.Euler(0, 0, 0));
            this.reward.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            targetScale = 1.5f;
            // Random.Range with int arguments excludes the upper bound, so this picks
            // ItemTreasure1 to ItemTreasure5.
            controller.PlayRegularAudio("ItemTreasure" + UnityEngine.Random.Range(1, 6), false);
        }
        else
        {
            // The tool value is used directly as an index, so it must lie within contents. The
            // same value names the sound, so tool 3 plays "Item3".
            this.reward = Instantiate(this.contents[tool], this.myTransform.position + new Vector3(0, 0.3f, 0), Quaternion.Euler(-45, 0, 45));
            this.reward.localScale = new Vector3(0.35f, 0.35f, 0.35f);
            targetScale = 0.5f;
            pivotOffset = 0.3f;
            controller.PlayRegularAudio("Item" + tool, false);
        }

        // Set before the first yield, so a second Open started while this one runs returns
        // straight away.
        this.open = true;
        this.myTransform.rotation = Quaternion.identity;
        this.myTransform.localScale = new Vector3(this.defaultScale, this.defaultScale, this.defaultScale);
        this.animator.CrossFade("open", 0.2f);
        yield return new WaitForSeconds(this.animator.GetComponent<Animation>()["open"].length);
        // Speed 0 holds the chest on the last frame of the open clip.
        this.animator.GetComponent<Animation>()["open"].speed = 0;
        float myX = this.reward.position.x;
        // The reward moves towards the camera's height at 2 units per second, so the loop ends
        // once it is 1 unit above or below the chest. Starting 0.3 units above, it needs about 0.7
        // more units, roughly 0.35 seconds if the camera is higher. The loop also ends if there is
        // no main camera.
        while (Mathf.Abs(this.myTransform.position.y - this.reward.position.y) < 1 && Camera.main != null)
        {
            float num = Mathf.MoveTowards(this.reward.position.y, Camera.main.transform.position.y, Time.deltaTime * 2);
            Vector3 vector = this.reward.position;
            vector.y = num;
            this.reward.position = vector;
            // z heads towards the camera's depth and x back towards its starting x, each offset by
            // pivotOffset and moving at 1 unit per second. Scale moves towards targetScale at 0.75
            // units per second.
            float num2 = Mathf.MoveTowards(this.reward.position.z, Camera.main.transform.position.z + pivotOffset, Time.deltaTime * 1);
            Vector3 vector2 = this.reward.position;
            vector2.z = num2;
            this.reward.position = vector2;
            float num3 = Mathf.MoveTowards(this.reward.position.x, myX + pivotOffset, Time.deltaTime * 1);
            Vector3 vector3 = this.reward.position;
            vector3.x = num3;
            this.reward.position = vector3;
            this.reward.localScale = Vector3.MoveTowards(this.reward.localScale, new Vector3(targetScale, targetScale, targetScale), Time.deltaTime * 0.75f);
            yield return null;
        }

        if (tool == (int)DigLevelContent.Treasure)
        {
            yield return new WaitForSeconds(2);
            // A fixed 500 is both shown as floating text at the chest's screen position and added
            // through AddZen.
            int rewardValue = 500;
            Transform deathEffect = Instantiate(this.treasurePickUpEffect, this.transform.position + new Vector3(0, 0.2f, 0), this.transform.rotation);
            Transform newTextObject = Instantiate((Transform)this.textObject, this.transform.position, Quaternion.identity);
            DigCoinText scr = newTextObject.gameObject.AddComponent<DigCoinText>();
            scr.Setup(rewardValue, Camera.main.WorldToScreenPoint(this.transform.position), controller);
            controller.AddZen(rewardValue);
            Destroy(this.reward.gameObject);
        }

        // Waits until the controller's progression coroutine has finished before cleaning up.
        yield return this.StartCoroutine(controller.ReturnToProgression(true));
        // Unity treats a destroyed object as false here, so this test skips the treasure, which
        // the branch above has already destroyed.
        if (this.reward)
        {
            Destroy(this.reward.gameObject);
        }

        Destroy(this.gameObject);
    }
}

[System.Serializable()]
public class HamsterSpawn
{
    /// <summary>
    /// Block transform used as a spawn point. m_busy starts false at construction.
    /// </summary>
    public Transform m_block;
    public bool m_busy;
    public HamsterSpawn(Transform trans)
    {
        m_block = trans;
        m_busy = false;
    }
}

[System.Serializable()]
public class HamsterItem
{
    /// <summary>
    /// The -1 default only matters for instances built without this constructor, such as
    /// deserialized ones, because the constructor always overwrites it.
    /// </summary>
    public int m_id = -1;
    public string m_name;
    public string m_type;
    public Texture2D m_texture;
    public GameObject m_model;
    public Texture2D m_icon;
    public int m_price;
    public bool m_purchased;
    public bool m_equiped;

    public HamsterItem(int id, string name, string type, Texture2D tex, GameObject model, Texture2D icon, int price)
    {
        this.m_id = id;
        this.m_name = name;
        this.m_type = type;
        this.m_texture = tex;
        this.m_model = model;
        this.m_icon = icon;
        this.m_price = price;
        this.m_purchased = false;
        this.m_equiped = false;
    }
}

[System.Serializable()]
public class DigProgressionItem
{
    /// <summary>
    /// Node of the progression chart. Its position and size are in chart units, where one unit is a
    /// sixth of the chart width.
    /// </summary>
    public int m_id;
    public Vector2 m_pos;
    public Vector2 m_size;
    public Texture2D m_tex;
    /// <summary>
    /// IDs of prerequisite nodes, where 0 stands for no dependency. m_dependancyHasLine must be at
    /// least as long, because UpdateStatus and DrawLines read it at the same index.
    /// </summary>
    public int[] m_dependancy;
    public bool[] m_dependancyHasLine;
    public Texture2D m_lineTex;
    public Color32 m_lineColor;
    public bool m_cleared;
    /// <summary>
    /// 0 means not all non-line dependencies are cleared. 1 means those are cleared but some line
    /// dependencies are not. 2 means every dependency is cleared. UpdateStatus sets it and
    /// DrawIcons reads it.
    /// </summary>
    public int m_available;
    public Vector2[] m_line;
    public string m_style;
    public DigNodeContent m_content;
    private DigController m_DC;

    /// <summary>
    /// Leaves m_DC, m_lineTex and m_line unset, so Init must run before UpdateStatus, Clicked or
    /// any Draw method.
    /// </summary>
    public DigProgressionItem(int id, Vector2 pos, Vector2 size, Texture2D tex, string style, int[] dependancy, bool[] dependancyHasLine, Color32 color, DigNodeContent content)
    {
        this.m_id = id;
        this.m_pos = pos;
        this.m_size = size;
        this.m_tex = tex;
        this.m_style = style;
        this.m_lineColor = color;
        this.m_dependancy = dependancy;
        this.m_dependancyHasLine = dependancyHasLine;
        this.m_content = content;
    }

    /// <summary>
    /// Caches the chart position of each dependency. A 0 entry stores (0,0), which DrawLines treats
    /// as nothing to draw. A nonzero ID must resolve through GetProgressionItemByID, or reading its
    /// position fails.
    /// </summary>
    public virtual void Init(DigController controller)
    {
        this.m_DC = controller;
        this.m_lineTex = m_DC.BGTex[5];
        this.m_line = new Vector2[((System.Array)this.m_dependancy).Length];
        for (int i = 0; i < ((System.Array)this.m_dependancy).Length; i++)
        {
            if (this.m_dependancy[i] == 0)
            {
                this.m_line[i] = new Vector2(0, 0);
            }
            else
            {
                DigProgressionItem item = m_DC.GetProgressionItemByID(this.m_dependancy[i]);
                this.m_line[i] = new Vector2(item.m_pos.x, item.m_pos.y);
            }
        }
    }

    /// <summary>
    /// num counts cleared line dependencies and num2 counts cleared non-line ones; num3 and num4
    /// are the totals of each kind. A 0 entry counts as cleared in both counters. For example, with
    /// dependencies {4,7}, lines {true,false}, and only node 7 cleared, the counts are 0, 1, 1, 1,
    /// giving 1. Clearing node 4 as well gives 2, and an empty array also gives 2.
    /// </summary>
    public virtual void UpdateStatus()
    {
        int num = 0;
        int num2 = 0;
        int num3 = 0;
        int num4 = 0;
        for (int i = 0; i < ((Array)this.m_dependancy).Length; i++)
        {
            if (this.m_dependancy[i] == 0)
            {
                num++;
                num2++;
            }
            else
            {
                DigProgressionItem item = m_DC.GetProgressionItemByID(this.m_dependancy[i]);
                if (item.m_cleared)
                {
                    if (this.m_dependancyHasLine[i])
                    {
                        num++;
                    }
                    else
                    {
                        num2++;
                    }
                }
            }

            if (this.m_dependancyHasLine[i])
            {
                num3++;
            }
            else
            {
                num4++;
            }
        }

        this.m_available = 0;
        if (num2 >= num4)
        {
            this.m_available++;
        }

        if (num >= num3 && num2 >= num4)
        {
            this.m_available++;
        }
    }

    public virtual void Clicked()
    {
        // && binds tighter than ||. So the click is ignored when the node is cleared and is not a
        // quest, or when the previous GUI state was Progression, whatever the node's status.
        if (this.m_cleared == true && this.m_content.m_content != DigLevelContent.Quest || m_DC.GetPreviousState() == DigGUIState.Progression)
        {
            return;
        }

        // The controller is told the current node before either level start runs.
        m_DC.SetCurrentProgItem(this);
        // An uncleared node with ID 2 goes through LevelOne instead of StartLevel.
        if (this.m_id == 2 && !this.m_cleared)
        {
            m_DC.LevelOne();
        }
        else
        {
            m_DC.StartLevel(this);
        }
    }

    public virtual void DrawBackgrounds(Vector2 chartSize)
    {
        // With a chart width of 1200, baseX is 200, so a 64 by 64 node at (2,1) is drawn at rect
        // (368, 168, 64, 64), centred on its position.
        float baseX = chartSize.x / 6f;
        Rect buttonPos = new Rect(baseX * m_pos.x - m_size.x / 2, baseX * m_pos.y - m_size.y / 2, m_size.x, m_size.y);
        if (m_tex) GUI.DrawTexture(buttonPos, m_tex);
    }

    public virtual void DrawIcons(Vector2 chartSize, Vector2 scrollPosition)
    {
        float baseX = chartSize.x / 6f;
        Rect buttonPos = new Rect(baseX * m_pos.x - m_size.x / 2, baseX * m_pos.y - m_size.y / 2, m_size.x, m_size.y);
        // An available, uncleared quest gets the "Next" button and a rocking ring. The outer test
        // already guarantees the inner quest check.
        if (this.m_available > 1 && !this.m_cleared && this.m_content.m_content == DigLevelContent.Quest)
        {
            if (this.m_content.m_content == DigLevelContent.Quest)
            {
                if (GUI.Button(buttonPos, string.Empty, GUI.skin.GetStyle(this.m_style + "Next")))
                {
                    m_DC.DoPlayRegularAudio("PressButton", false);
                    this.Clicked();
                }

                float angle = Mathf.PingPong(Time.time * 50, 20);
                // The ring is drawn 8 pixels in from the button's left edge and 32 pixels above
                // it. The pivot sits three quarters of the way across the ring's rect.
                Vector2 center = new Vector2(buttonPos.xMin + 8 + ((buttonPos.width - 16) * 0.75f), buttonPos.yMin - 32 + ((buttonPos.height - 16) * 0.75f));
                // The pivot is rescaled, then shifted by the difference between the rescaled and
                // raw scroll and by the letterbox height. The rotation by -angle is undone after
                // drawing so later GUI calls are not rotated.
                float baseY = StaticController.Rescale(scrollPosition.y);
                float heightDiff = (baseY - scrollPosition.y) - StaticController.LetterBoxHeightDiff();
                Vector2 point = new Vector2(StaticController.Rescale(center.x), StaticController.Rescale(center.y) - heightDiff);
                GUIUtility.RotateAroundPivot(-angle, point);
                GUI.DrawTexture(new Rect(buttonPos.xMin + 8, buttonPos.yMin - 32, buttonPos.width - 16, buttonPos.height - 16), m_DC.pluppRing);
                GUIUtility.RotateAroundPivot(angle, point);
            }
        }
        else
        {
            if (this.m_available > 1 && !this.m_cleared)
            {
                // Uses the declaration order of DigLevelContent: values before Chest, plus
                // Treasure, get this treatment. The early return skips the generic drawing below.
                if (this.m_content.m_content < DigLevelContent.Chest || this.m_content.m_content == DigLevelContent.Treasure)
                {
                    if (GUI.Button(buttonPos, string.Empty, GUI.skin.GetStyle("empty")))
                    {
                        this.Clicked();
                    }

                    // draw marker "can't do this yet"
                    float angle = Mathf.PingPong(Time.time * 50, 20);
                    Vector2 center = new Vector2(buttonPos.center.x, buttonPos.center.y);
                    float baseY = StaticController.Rescale(scrollPosition.y);
                    float heightDiff = (baseY - scrollPosition.y) - StaticController.LetterBoxHeightDiff();
                    Vector2 point = new Vector2(StaticController.Rescale(center.x), StaticController.Rescale(center.y) - heightDiff);
                    GUIUtility.RotateAroundPivot(-angle, point);
                    GUI.Label(buttonPos, string.Empty, GUI.skin.GetStyle(this.m_style + "Locked"));
                    GUIUtility.RotateAroundPivot(angle, point);
                    return;
                }
            }

            if (this.m_available > 1)
            {
                // Nodes with a background texture, and doodads, get no button. Their art comes
                // from DrawBackgrounds.
                if (!this.m_tex && this.m_content.m_content != DigLevelContent.Doodad)
                {
                    if ((GUI.Button(buttonPos, string.Empty, GUI.skin.GetStyle(this.m_style))))
                    {
                        m_DC.DoPlayRegularAudio("PressButton", false);
                        this.Clicked();
                    }
                }
            }
            else if (this.m_available > 0)
            {
                if (!this.m_tex)
                {
                    GUI.Label(buttonPos, string.Empty, GUI.skin.GetStyle(this.m_style + "Locked"));
                }
            }
            else if (!this.m_tex)
            {
                // A node with no cleared dependencies only plays the "ItemNeed" sound when
                // pressed; it never calls Clicked.
                if (GUI.Button(buttonPos, string.Empty, GUI.skin.GetStyle(this.m_style + "RequireKey")))
                {
                    m_DC.DoPlayRegularAudio("ItemNeed", true);
                }
            }
        }
    }

    /// <summary>
    /// Draws a textured strip, 16 units thick, from this node towards each line dependency. It
    /// builds a temporary GUI matrix and restores both GUI.matrix and GUI.color afterwards.
    /// </summary>
    public virtual void DrawLines(Vector2 chartSize, bool drawMatrix, Vector2 scrollPos, Vector2 groupOffset)
    {
        float baseX = chartSize.x / 6f;
        for (int i = 0; i < ((Array)this.m_line).Length; i++)
        {
            Vector2 temp = this.m_line[i];
            if (temp.x > 0 || temp.y > 0)
            {
                if (this.m_dependancyHasLine[i])
                {
                    float lineLenght = Vector2.Distance(new Vector2(m_pos.x * baseX, m_pos.y * baseX), new Vector2(temp.x * baseX, temp.y * baseX));
                    // Direction in degrees from this node to the dependency. For example, a node
                    // at (1,1) with a dependency at (2,1) gives 0 degrees and a length of one
                    // baseX.
                    float angle = Mathf.Atan2(temp.y - m_pos.y, temp.x - m_pos.x) * 180 / Mathf.PI;
                    // Screen height over 768 is the scale applied to every chart coordinate here.
                    float scaleFactor = (StaticController.ScreenHeight() / 768f);
                    float posX = baseX * m_pos.x;
                    float posY = baseX * m_pos.y;
                    float groupDistance = Vector2.Distance(new Vector2(0, 0), new Vector2(groupOffset.x, groupOffset.y));
                    float groupAngle = Mathf.Atan2(groupOffset.y, groupOffset.x) * 180 / Mathf.PI;
                    // The matrix would rotate the group offset along with the line. Rotating the
                    // offset by the same angle and subtracting it keeps the line's start on the
                    // node.
                    float _tempX = scaleFactor * groupDistance * Mathf.Cos((angle + groupAngle) * Mathf.Deg2Rad);
                    float _tempY = scaleFactor * groupDistance * Mathf.Sin((angle + groupAngle) * Mathf.Deg2Rad);
                    float _transX = groupOffset.x * scaleFactor + posX * scaleFactor - _tempX;
                    float _transY = groupOffset.y * scaleFactor + posY * scaleFactor - _tempY - scrollPos.y * scaleFactor;

                    Matrix4x4 guim = StaticController.instance.GetGUIMatrix();
                    // The translation column of the current GUI matrix is added so the strip
                    // follows the same screen offset as the rest of the GUI.
                    Vector3 vpos = guim.GetColumn(3);

                    GUI.matrix = Matrix4x4.TRS(new Vector3(_transX, _transY, 0) + vpos, Quaternion.Euler(0, 0, angle), new Vector3(scaleFactor, scaleFactor, 1));
                    Color c = GUI.color;
                    GUI.color = m_lineColor;
                    GUI.DrawTexture(new Rect(0, 0 + scrollPos.y, lineLenght, 16), m_lineTex, ScaleMode.StretchToFill, true, 0);
                    GUI.color = c;
                    GUI.matrix = guim;
                }
            }
        }
    }
}

[System.Serializable()]
public class DigNodeContent
{
    /// <summary>
    /// Plain data for a node. m_content also decides how DrawIcons and Clicked treat the node,
    /// partly through ordered comparisons.
    /// </summary>
    public int[] m_numbers;
    public int m_start;
    public int m_amount;
    public int m_countMode;
    public DigLevelContent m_content;

    public DigNodeContent(int[] numbers, int start, int amount, int countMode, DigLevelContent content)
    {
        this.m_numbers = numbers;
        this.m_start = start;
        this.m_amount = amount;
        this.m_countMode = countMode;
        this.m_content = content;
    }
}
