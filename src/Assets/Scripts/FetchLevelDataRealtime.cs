/*
 * Rebuilds the playable level from XML fetched over the network. Awake copies the level id and
 * timestamp from Globals, starts the fetch coroutine with LevelFetched as its callback, and starts
 * a wait page that appears only if the fetch takes longer than half a second. LevelFetched
 * replaces any object named World with a fresh one, parses the XML and creates static blocks,
 * physics-driven block groups, enemies, hearts, exit, costume, special heart, spikes and the
 * character as its children. Every XML cell coordinate becomes a world position through one shared
 * grid formula. The result, false on a failed fetch or true once the world is built, goes out
 * through the static onLevelDataLoadingComplete delegate.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using System.Xml;

public class FetchLevelDataRealtime : MonoBehaviour
{
    public delegate void LevelDataLoadingComplete(bool success);
    /// <summary>
    /// Called with false when the download failed and with true after the world has been built; it
    /// is a plain static field, so assigning to it instead of adding replaces every other listener.
    /// </summary>
    public static LevelDataLoadingComplete onLevelDataLoadingComplete;

    /// <summary>
    /// Copied from Globals in Awake; the id also forms the "Level_" key under which the level's
    /// modified value is saved.
    /// </summary>
    public int m_levelID;
    public int m_levelTimestamp;

    public GameObject staticBlock;
    /// <summary>
    /// One prefab for every cell of simple, inverted and glue groups; the group's behaviour comes
    /// from the script added to the parent object, not from this prefab.
    /// </summary>
    public GameObject dynamicBlock;
    /// <summary>
    /// Prefab instantiated as the player character at the character node's cell.
    /// </summary>
    public GameObject fall;
    public GameObject heart;
    public GameObject costume;
    public GameObject specialHeart;
    public GameObject exit;
    public GameObject enemy;
    public GameObject spikes;
    /// <summary>
    /// Base tints for simple and inverted groups; each group darkens its tint by its group counter,
    /// see the colour step below.
    /// </summary>
    public Color m_dynamicBlockColor;
    public Color m_invertedBlockColor;

    /// <summary>
    /// The loading coroutine is started by name because LevelFetched stops it with the string form
    /// of StopCoroutine, which only stops coroutines that were started by name.
    /// </summary>
    void Awake() {
        m_levelID = Globals.s_levelID;
        m_levelTimestamp = Globals.s_levelTimestamp;
        StartCoroutine(NetworkLoader.FetchLevel(m_levelID, m_levelTimestamp, LevelFetched));
        StartCoroutine("ShowLoadingScreen");
    }

    IEnumerator ShowLoadingScreen() {
        // A fetch that finishes within this half second stops the coroutine first, so quick loads
        // never flash the wait page.
        yield return TimeUtility.WaitForSecondsRealtime(0.5f);
        UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.PleaseWait);
    }

    /// <summary>
    /// Callback from NetworkLoader.FetchLevel with the raw XML text. It first cancels or hides the
    /// wait page; on failure it reports false and leaves the current world untouched.
    /// </summary>
    void LevelFetched(bool success, string levelData) {
        StopCoroutine("ShowLoadingScreen");
        UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.PleaseWait, false);

        if (!success) {
            if (onLevelDataLoadingComplete != null) {
                onLevelDataLoadingComplete(false);
            }
            return;
        }

        // Erase existing world
        GameObject world = GameObject.Find("World");
        if (world) {
            // DestroyImmediate removes the old World now rather than at the end of the frame, so
            // the World created below is the only object of that name afterwards.
            DestroyImmediate(world);
        }

        XmlDocument xml = new XmlDocument();
        xml.LoadXml(levelData);

        // Create new world
        GameObject worldObj = new GameObject("World");
        worldObj.transform.position = Vector3.zero;

        // Create level
        int levelModified = int.Parse(xml.SelectSingleNode("/level/modified").InnerText);

        // Absolute paths pick single children of the root level element, while
        // GetElementsByTagName collects every matching element in the document; each simpleblock,
        // reverseblock or glueblock element becomes its own group.
        XmlNode normalCanvasBlocks = xml.SelectSingleNode("/level/canvasblock");
        XmlNodeList simpleCanvasBlocks = xml.GetElementsByTagName("simpleblock");
        XmlNodeList invertedCanvasBlocks = xml.GetElementsByTagName("reverseblock");
        XmlNodeList glueCanvasBlocks = xml.GetElementsByTagName("glueblock");
        XmlNode emptyBlockPositions = xml.SelectSingleNode("/level/emptyblocks");
        XmlNode heartsBlock = xml.SelectSingleNode("/level/hearts");
        XmlNode costumeBlock = xml.SelectSingleNode("/level/costume");
        XmlNode exitBlock = xml.SelectSingleNode("/level/exit");
        XmlNode specialHeartBlock = xml.SelectSingleNode("/level/specialheart");
        XmlNode spikesBlock = xml.SelectSingleNode("/level/spikes");
        XmlNode enemiesBlock = xml.SelectSingleNode("/level/enemies");
        // The character node gets no null check below, so every level must contain one.
        XmlNode positionBlock = xml.SelectSingleNode("/level/character");

        // Builds the localization key from the costume name, e.g. name "hat" gives
        // "COSTUME_HAT_QUOTE"; levels without a costume pass an empty key to the quote lookup at
        // the end.
        string costumeQuoteString = costumeBlock != null ? "COSTUME_" + costumeBlock.Attributes["name"].InnerText.ToUpper() + "_QUOTE" : string.Empty;
        
        // Normal canvas blocks
        if (normalCanvasBlocks != null) {
            // Content is a semicolon-separated list of "x,y" cells.
            string[] normalBlockArray = normalCanvasBlocks.InnerText.Split(';');

            GameObject normalBlocks = new GameObject("Static");
            normalBlocks.transform.position = Vector3.zero;
            normalBlocks.transform.parent = worldObj.transform;

            foreach (string normalBlock in normalBlockArray) {
                string[] position = normalBlock.Split(',');
                // Grid cell to world position: x = -3.36 + 0.42·col and y = -2.52 + 0.42·row, so
                // cell 0,0 lands at (-3.36, -2.52) and cell 8,6 lands at the origin. All other
                // objects use the same formula.
                Vector3 normalBlockPosition = new Vector3(-3.36f + int.Parse(position[0]) * 0.42f, -2.52f + int.Parse(position[1]) * 0.42f, 0f);

                GameObject normalBlockObj = Instantiate(staticBlock) as GameObject;
                normalBlockObj.transform.position = normalBlockPosition;
                normalBlockObj.transform.parent = normalBlocks.transform;
            }
        }

        // Load empty block positions
        if (emptyBlockPositions != null) {
            // Cleared first so positions from a previously loaded level do not carry over; only
            // positions are stored here, and nothing is instantiated.
            SurvivalLogic.Instance.m_emptyBlocks.Clear();

            string[] pos = emptyBlockPositions.InnerText.Split(';');
            foreach (string p in pos) {
                // Skips empty entries, such as the one produced by a trailing semicolon.
                if (string.IsNullOrEmpty(p)) continue;

                string[] part = p.Split(',');
                Vector3 insertPos = new Vector3(-3.36f + int.Parse(part[0]) * 0.42f, -2.52f + int.Parse(part[1]) * 0.42f, 0f);
                SurvivalLogic.Instance.m_emptyBlocks.Add(insertPos);
            }
        }

        // Simple blocks
        int simpleBlockGroupCount = 0;
        foreach (XmlNode simpleCanvasBlock in simpleCanvasBlocks) {
            string[] simpleBlockArray = simpleCanvasBlock.InnerText.Split(';');

            GameObject simpleBlocks = new GameObject("DynamicBlockGroup");
            simpleBlocks.transform.position = Vector3.zero;
            simpleBlocks.transform.parent = worldObj.transform;
            // Tagged DynamicBlock like inverted groups; glue groups below get no tag.
            simpleBlocks.tag = "DynamicBlock";

            // Add rigidbody to whole block
            simpleBlocks.AddComponent<Rigidbody2D>();
            // One body for the whole group makes its cells move as a unit. Mass equals the entry
            // count, e.g. "0,0;1,0;2,0" weighs 3, and fixedAngle keeps the group from rotating.
            simpleBlocks.rigidbody2D.mass = 1 * simpleBlockArray.Length;
            simpleBlocks.rigidbody2D.drag = 2f;
            simpleBlocks.rigidbody2D.fixedAngle = true;

            // Add block script
            simpleBlocks.AddComponent<SimpleBlock>();
            simpleBlocks.GetComponent<SimpleBlock>().m_freezeToGravityDirection = true;
            simpleBlocks.GetComponent<SimpleBlock>().m_useSnapping = true;
            simpleBlocks.GetComponent<SimpleBlock>().m_killIfOutOfBounds = true;

            foreach (string simpleBlock in simpleBlockArray) {
                string[] position = simpleBlock.Split(',');

                Vector3 simpleBlockPosition = new Vector3(-3.36f + int.Parse(position[0]) * 0.42f, -2.52f + int.Parse(position[1]) * 0.42f, 0f);

                GameObject simpleBlockObj = Instantiate(dynamicBlock) as GameObject;
                simpleBlockObj.transform.position = simpleBlockPosition;
                // Scales each channel by 1 - k·0.1·count with k = 0.299, 0.587 and 0.214; at count
                // 6, red keeps about 82%, green about 65% and blue about 87%. The three-argument
                // Color constructor sets alpha to 1.
                simpleBlockObj.GetComponent<SpriteRenderer>().color = new Color(m_dynamicBlockColor.r - 0.299f * m_dynamicBlockColor.r * 0.1f * simpleBlockGroupCount, m_dynamicBlockColor.g - 0.587f * m_dynamicBlockColor.g * 0.1f * simpleBlockGroupCount, m_dynamicBlockColor.b - 0.214f * m_dynamicBlockColor.b * 0.1f * simpleBlockGroupCount);
                simpleBlockObj.transform.parent = simpleBlocks.transform;
            }
            // Steps through 0, 2, 4, 6, 1, 3, 5 and back to 0, so seven consecutive groups each
            // get a different shade.
            simpleBlockGroupCount = (simpleBlockGroupCount + 2) % 7;
        }

        // Inverted blocks
        int invertedBlockGroupCount = 0;
        foreach (XmlNode invertedCanvasBlock in invertedCanvasBlocks) {
            string[] invertedBlockArray = invertedCanvasBlock.InnerText.Split(';');

            GameObject invertedBlocks = new GameObject("InvertedBlockGroup");
            invertedBlocks.transform.position = Vector3.zero;
            invertedBlocks.transform.parent = worldObj.transform;
            invertedBlocks.tag = "DynamicBlock";

            // Add rigidbody to whole block
            invertedBlocks.AddComponent<Rigidbody2D>();
            invertedBlocks.rigidbody2D.mass = 1 * invertedBlockArray.Length;
            invertedBlocks.rigidbody2D.drag = 2f;
            invertedBlocks.rigidbody2D.fixedAngle = true;

            // Add block script
            invertedBlocks.AddComponent<InvertedBlock>();
            // Same setup as simple groups except for the InvertedBlock script, its own tint and
            // its own counter, so the first inverted group also starts unshaded.
            invertedBlocks.GetComponent<InvertedBlock>().m_freezeToGravityDirection = true;
            invertedBlocks.GetComponent<InvertedBlock>().m_useSnapping = true;
            invertedBlocks.GetComponent<InvertedBlock>().m_killIfOutOfBounds = true;

            foreach (string invertedBlock in invertedBlockArray) {
                string[] position = invertedBlock.Split(',');

                Vector3 invertedBlockPosition = new Vector3(-3.36f + int.Parse(position[0]) * 0.42f, -2.52f + int.Parse(position[1]) * 0.42f, 0f);

                GameObject invertedBlockObj = Instantiate(dynamicBlock) as GameObject;
                invertedBlockObj.transform.position = invertedBlockPosition;
                invertedBlockObj.GetComponent<SpriteRenderer>().color = new Color(m_invertedBlockColor.r - 0.299f * m_invertedBlockColor.r * 0.1f * invertedBlockGroupCount, m_invertedBlockColor.g - 0.587f * m_invertedBlockColor.g * 0.1f * invertedBlockGroupCount, m_invertedBlockColor.b - 0.214f * m_invertedBlockColor.b * 0.1f * invertedBlockGroupCount);
                invertedBlockObj.transform.parent = invertedBlocks.transform;
            }
            invertedBlockGroupCount = (invertedBlockGroupCount + 2) % 7;
        }

        // Glue blocks
        foreach (XmlNode glueCanvasBlock in glueCanvasBlocks) {
            string[] glueBlockArray = glueCanvasBlock.InnerText.Split(';');

            // Glue groups are not tagged DynamicBlock and use a fixed yellow colour instead of a
            // counter-based shade.
            GameObject glueBlocks = new GameObject("GlueBlockGroup");
            glueBlocks.transform.position = Vector3.zero;
            glueBlocks.transform.parent = worldObj.transform;

            // Add rigidbody to whole block
            glueBlocks.AddComponent<Rigidbody2D>();
            glueBlocks.rigidbody2D.mass = 1 * glueBlockArray.Length;
            glueBlocks.rigidbody2D.drag = 2f;
            glueBlocks.rigidbody2D.fixedAngle = true;

            // Add block script
            glueBlocks.AddComponent<GlueBlock>();
            glueBlocks.GetComponent<GlueBlock>().m_freezeToGravityDirection = true;
            glueBlocks.GetComponent<GlueBlock>().m_useSnapping = true;
            glueBlocks.GetComponent<GlueBlock>().m_killIfOutOfBounds = true;

            foreach (string glueBlock in glueBlockArray) {
                string[] position = glueBlock.Split(',');

                Vector3 glueBlockPosition = new Vector3(-3.36f + int.Parse(position[0]) * 0.42f, -2.52f + int.Parse(position[1]) * 0.42f, 0f);

                GameObject glueBlockObj = Instantiate(dynamicBlock) as GameObject;
                glueBlockObj.transform.position = glueBlockPosition;
                glueBlockObj.transform.parent = glueBlocks.transform;
                // Only glue cells receive this component; simple and inverted cells do not.
                glueBlockObj.AddComponent<NotifyCollisionToParent>();
                glueBlockObj.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 0);
            }
        }

        // Create enemies
        if (enemiesBlock != null) {
            string[] enemyArray = enemiesBlock.InnerText.Split(';');

            GameObject enemies = new GameObject("EnemyGroup");
            enemies.transform.position = Vector3.zero;
            enemies.transform.parent = worldObj.transform;

            foreach (string enemy in enemyArray) {
                string[] position = enemy.Split(',');
                Vector3 enemyPosition = new Vector3(-3.36f + int.Parse(position[0]) * 0.42f, -2.52f + int.Parse(position[1]) * 0.42f, 0f);

                Debug.Log(enemyPosition);

                GameObject enemyObj = Instantiate(this.enemy) as GameObject;
                enemyObj.transform.position = enemyPosition;
                enemyObj.transform.parent = enemies.transform;
                // respawntime is read without a check and must be present, while speed is optional
                // and defaults to 1. Both sit on the enemies element, so every enemy shares them,
                // and invariant culture makes "1.5" parse the same under any device locale.
                enemyObj.GetComponent<EnemySpawner>().m_respawnTime = float.Parse(enemiesBlock.Attributes["respawntime"].InnerText, CultureInfo.InvariantCulture);
                enemyObj.GetComponent<EnemySpawner>().m_spawnPosition = enemyPosition;
                // The Enemy component is expected on the prefab's first child, not on its root.
                enemyObj.transform.GetChild(0).GetComponent<Enemy>().m_speed = enemiesBlock.Attributes["speed"] != null ? float.Parse(enemiesBlock.Attributes["speed"].InnerText, CultureInfo.InvariantCulture) : 1f;
            }
        }

        // Create hearts
        if (heartsBlock != null) {
            string[] hearts = heartsBlock.InnerText.Split(';');

            GameObject heartGroup = new GameObject("Hearts");
            heartGroup.transform.position = Vector3.zero;
            heartGroup.transform.parent = worldObj.transform;

            foreach (string heart in hearts) {
                string[] position = heart.Split(',');
                Vector3 heartObjPosition = new Vector3(-3.36f + int.Parse(position[0]) * 0.42f, -2.52f + int.Parse(position[1]) * 0.42f, 0f);

                GameObject heartObj = Instantiate(this.heart) as GameObject;
                heartObj.transform.position = heartObjPosition;
                heartObj.transform.parent = heartGroup.transform;
            }
        }

        // Create exit
        if (exitBlock != null) {
            // Exit text is "x,y,angle"; the third value is the z rotation in degrees.
            string[] exitPosition = exitBlock.InnerText.Split(',');
            Vector3 exitObjectPosition = new Vector3(-3.36f + int.Parse(exitPosition[0]) * 0.42f, -2.52f + int.Parse(exitPosition[1]) * 0.42f, 0f);

            GameObject exitObj = Instantiate(exit) as GameObject;
            exitObj.transform.position = exitObjectPosition;
            exitObj.transform.rotation = Quaternion.Euler(0f, 0f, int.Parse(exitPosition[2]));
            exitObj.transform.parent = worldObj.transform;
        }

        // Create costume
        if (costumeBlock != null) {
            string[] costumePosition = costumeBlock.InnerText.Split(',');
            Vector3 costumeObjectPosition = new Vector3(-3.36f + int.Parse(costumePosition[0]) * 0.42f, -2.52f + int.Parse(costumePosition[1]) * 0.42f, 0f);

            GameObject costumeObject = Instantiate(costume) as GameObject;
            DecorativeObject decorativeObject = costumeObject.GetComponent<DecorativeObject>();
            decorativeObject.m_name = costumeBlock.Attributes["name"].InnerText;
            // The sprite is chosen from the prefab's m_sprites list by matching entry name to the
            // costume name; m_localPositionUI is then looked up through the sprite just assigned.
            costumeObject.GetComponent<SpriteRenderer>().sprite = decorativeObject.m_sprites.Find(s => s.name.Equals((costumeBlock.Attributes["name"].InnerText))).sprite;
            string[] relativePosition = costumeBlock.Attributes["pos"].InnerText.Split(',');
            // The pos attribute holds "x,y" as floats, parsed with invariant culture so a dot is
            // the decimal separator regardless of device locale.
            decorativeObject.m_localPosition = new Vector3(float.Parse(relativePosition[0], CultureInfo.InvariantCulture), float.Parse(relativePosition[1], CultureInfo.InvariantCulture), 0f);
            decorativeObject.m_localPositionUI = decorativeObject.m_sprites.Find(s => s.sprite.Equals(costumeObject.GetComponent<SpriteRenderer>().sprite)).positionUI;

            costumeObject.transform.position = costumeObjectPosition;
            costumeObject.transform.parent = worldObj.transform;
        }

        // Create special heart object
        if (specialHeartBlock != null) {
            string[] specialHeartPosition = specialHeartBlock.InnerText.Split(',');
            Vector3 specialHeartObjectPosition = new Vector3(-3.36f + int.Parse(specialHeartPosition[0]) * 0.42f, -2.52f + int.Parse(specialHeartPosition[1]) * 0.42f, 0f);

            // The integer type attribute is cast to SpecialHeartObject.Type, whose ToString gives
            // the member name, or the number when undefined, to form the DataLoader key. The heart
            // is created only while that key is false, so a collected special heart does not
            // reappear.
            if (DataLoader.Instance.GetBool("SpecialHeartCollected_" + ((SpecialHeartObject.Type)(int.Parse(specialHeartBlock.Attributes["type"].InnerText))).ToString()) == false) {
                GameObject specialHeartObj = Instantiate(specialHeart) as GameObject;
                SpecialHeartObject specialHeartObject = specialHeartObj.GetComponent<SpecialHeartObject>();
                specialHeartObject.m_type = (SpecialHeartObject.Type)(int.Parse(specialHeartBlock.Attributes["type"].InnerText));  
                specialHeartObj.transform.position = specialHeartObjectPosition;
                specialHeartObj.transform.parent = worldObj.transform;
            }
        }

        // Spikes
        if (spikesBlock != null) {
            string[] spikesArray = spikesBlock.InnerText.Split(';');

            GameObject spikesGroup = new GameObject("Spikes");
            spikesGroup.transform.position = Vector3.zero;
            spikesGroup.transform.parent = worldObj.transform;

            foreach (string spike in spikesArray) {
                string[] position = spike.Split(',');
                Vector3 spikePosition = new Vector3(-3.36f + int.Parse(position[0]) * 0.42f, -2.52f + int.Parse(position[1]) * 0.42f, 0f);

                GameObject spikeObj = Instantiate(spikes) as GameObject;
                spikeObj.transform.position = spikePosition;
                // Each spike entry carries its own angle as a third field, unlike hearts and
                // enemies.
                spikeObj.transform.rotation = Quaternion.Euler(0f, 0f, int.Parse(position[2]));
                spikeObj.transform.parent = spikesGroup.transform;
            }
        }

        // Create character
        string[] characterPosition = positionBlock.InnerText.Split(',');
        Vector3 characterObjectPosition = new Vector3(-3.36f + int.Parse(characterPosition[0]) * 0.42f, -2.52f + int.Parse(characterPosition[1]) * 0.42f, 0f);

        GameObject characterObj = Instantiate(fall) as GameObject;
        
        characterObj.transform.position = characterObjectPosition;
        characterObj.transform.parent = worldObj.transform;

        // Written only after the whole world is built, so the modified value is recorded under
        // "Level_<id>", e.g. "Level_12", only for a level that loaded through to this point.
        DataLoader.Instance.SetInt("Level_" + m_levelID, levelModified);
        
        // Fills the LevelManager quote and its source from the costume key built earlier.
        LocalizationManager.Instance.GetLocalizedQuote(costumeQuoteString, out LevelManager.Instance.m_quote, out LevelManager.Instance.m_quoteSource);

        // Listeners hear of success only after every object exists and the quote has been set.
        if (onLevelDataLoadingComplete != null) {
            onLevelDataLoadingComplete(true);
        }
    }
}
