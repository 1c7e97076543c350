/*
 * Runs one robot on a grid level each frame: it moves forward, turns when it hits something, falls
 * when nothing solid is below, finishes on an exit tile of its own colour, and crosses portals by
 * spawning a temporary clone. The first SetupRobot overload must run before Update, because Update
 * reads the level, controller and offset it sets; the second overload builds a clone for display
 * only, which Update skips. While not rewinding, a RobotPosData snapshot is appended every sixth
 * frame; while isRewinding is set, DoRevind pops one every third frame. Collisions arrive through
 * RobotCollider into OnCollision and through HardCollisionTest, and both set isColliding, which
 * Update reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Robot : MonoBehaviour {

	//Static values
	public static Color redColor = new Color(0.764f,0.137f,0.137f);
	public static Color blueColor = new Color(0.137f,0.137f,0.764f);

    /// <summary>
    /// GetRelativeCoord only compares these values for equality, so their numbers are never used as
    /// offsets.
    /// </summary>
    public enum Direction {
        UP = 0,
        RRIGT = -1,
        LEFT = 1,
        FOREWARDS = 2,
        BACKWARDS = 3,
        DOWN = 4
    }

	//Robot Variables
	public GameController controller;
	public GameObject robotSpawner;
	public GameObject prefabObject;
	int robotID = -1;
    public LevelMatrix level;
    public TileDatabase.BlockTypes robotType;
	public bool isDone = false;
	public bool isRewinding;
	public bool isFastForewarding;
    bool isColliding = false;
	bool isTurning = false;
	float turnTicks = 0;
    Direction dirOverride = Direction.LEFT;
	/// <summary>
	/// Yaw in degrees. It is never wrapped, so repeated turns can push it past 360 or below 0.
	/// UpdatePossibleDirections reduces it to a facing of 0 to 3.
	/// </summary>
	float rotation = 0f, targetRotation = 0f;
	/// <summary>
	/// Converts grid cells to local positions (local = grid - offset). It is set by the first
	/// SetupRobot overload only.
	/// </summary>
	Vector3 offset = new Vector3();
	Vector3 worldPos = new Vector3();
	/// <summary>
	/// Recomputed by UpdatePossibleDirections. A side counts as free when its cell is empty or
	/// holds a non-solid tile. Update uses these flags to choose the turn direction.
	/// </summary>
	bool canGoLeft = true, canGoRight = false;

	float turnDirection = 0f;
	//Debuging Labels
	Labeler labeler;
	int labelID = -1;
	bool freeze = false;
	//Variables for falling
	bool isFalling = false;
	bool impact = false;
	float fallSpeed = 0f;
	//The facing direction
    int facing = 0;
    Vector3 leftBlock = Vector3.left;
    Vector3 rightBlock = Vector3.right;
    //The List For previous positions
    List<RobotPosData> positionList = new List<RobotPosData>();
    /// <summary>
    /// Frame counter for snapshots. It starts at 5, so the first non-rewinding Update takes it to 6
    /// and saves a snapshot right away.
    /// </summary>
    int posSaveIntrval = 5;
    int revindDelay = 0;
	//Variables for transport
	int teleportPhase = -1;
	/// <summary>
	/// Goes from 1 down to 0 during the pull. When it reaches 0 the teleport ends.
	/// </summary>
	float teleportMoveDist = 1f;
	//Variable for pulling through a teleport
	Vector3 originalPos = Vector3.zero;
	Vector3 destinationPos = Vector3.zero;
	//Clone Variables
	bool isFakeRobot = false;
	GameObject cloneRobotObject;
	Robot cloneRobot;
	//Exit variables
	int exitState = -1;
	float exitAnim = 1f;

	public void SetupRobot(int id, GameController controller, LevelMatrix level, TileData tileData, TileDatabase.BlockTypes type, GameObject spawner, GameObject prefab, Labeler labeler) {
		robotID = id;
		this.labeler = labeler;
		this.level = level;
		this.controller = controller;
		// Turns the tile's quarter-turn index into degrees, rotated half a turn. For example, tile
		// rotation 1 gives (3 % 4) * 90 = 270.
		rotation = (tileData.rotation + 2) % 4 * 90;
		robotType = type;
		prefabObject = prefab;
		robotSpawner = spawner;
		// Centres the grid on the spawner. For levelSize.x = 9, Floor(4.5) - 0.5 = 3.5, so grid x
		// 5 sits at local x 1.5.
		offset = new Vector3(Mathf.Floor(level.levelSize.x / 2f) - 0.5f, -0.5f, Mathf.Floor(level.levelSize.z / 2f) - 0.5f);

		gameObject.name = "robot";
		gameObject.AddComponent<RobotCollider>().robot = this;
		BoxCollider bC = gameObject.AddComponent<BoxCollider>();
		Rigidbody rb = gameObject.AddComponent<Rigidbody>();
		bC.isTrigger = true;
		// After the 0.4 local scale set below, the trigger is 2.49 * 0.4 = 0.996 wide in parent
		// units, just under one tile.
		bC.size = new Vector3(1f,1f,1f) * 2.49f;
		// A Rigidbody is needed for trigger events to fire. Gravity is off because Update moves
		// the robot down itself.
		rb.useGravity = false;

		gameObject.transform.SetParent(robotSpawner.transform);
		// Combines the yaw with the prefab's own rotation override, then applies the result about
		// the spawn tile's collider centre.
		Quaternion rotOverride = Quaternion.AngleAxis(rotation,Vector3.up) * tileData.prefabData.rotOverrideWorld;
		float rotDegs; Vector3 rotAxis;
		rotOverride.ToAngleAxis(out rotDegs, out rotAxis);
		gameObject.transform.RotateAround(tileData.gameObject.GetComponent<BoxCollider>().bounds.center,
			rotAxis,rotDegs);
		gameObject.transform.localScale = new Vector3(1f,1f,1f) * 0.4f;
		gameObject.transform.localPosition = tileData.position - offset;
		ApplyColorOnRobot(gameObject,controller.robotMaterial,type == TileDatabase.BlockTypes.RED ? redColor : blueColor);
		//Creating Light
		GameObject glowingColor = new GameObject();
		glowingColor.transform.SetParent(gameObject.transform);
		glowingColor.transform.localPosition = Vector3.zero;
		Light lightOfGlow = glowingColor.AddComponent<Light>();
		lightOfGlow.color = type == TileDatabase.BlockTypes.RED ? redColor : blueColor;
		lightOfGlow.type = LightType.Point;
		lightOfGlow.intensity = 8f;
		lightOfGlow.range = 3f;
		labelID = labeler.CreateLabel();
	}

	/// <summary>
	/// Builds a clone used only for display. It gets no RobotCollider, no Rigidbody and no label,
	/// and isFakeRobot makes Update return early. The owning robot moves it during a portal pull.
	/// </summary>
	public void SetupRobot(LevelMatrix level, GameController controller, GameObject prefab, GameObject spawner,
		TileDatabase.BlockTypes type, Vector3 position, Quaternion rotation) {
		isFakeRobot = true;
		gameObject.name = "robot-clone";
		gameObject.transform.SetParent(spawner.transform);
		BoxCollider bC = gameObject.AddComponent<BoxCollider>();
		bC.size = new Vector3(1f,1f,1f) * 2.49f;
		gameObject.transform.rotation = rotation;
		gameObject.transform.localScale = new Vector3(1f,1f,1f) * 0.4f;
		gameObject.transform.localPosition = position;
		ApplyColorOnRobot(gameObject,controller.robotMaterial,type == TileDatabase.BlockTypes.RED ? redColor : blueColor);
		GameObject glowingColor = new GameObject();
		glowingColor.transform.SetParent(gameObject.transform);
		glowingColor.transform.localPosition = Vector3.zero;
		Light lightOfGlow = glowingColor.AddComponent<Light>();
		lightOfGlow.color = type == TileDatabase.BlockTypes.RED ? Color.red : Color.blue;
		lightOfGlow.type = LightType.Point;
		lightOfGlow.intensity = 8f;
		lightOfGlow.range = 3f;
		// The owning robot slides the clone down from this position during the pull.
		originalPos = gameObject.transform.localPosition;
	}

    public void Update() {
		//Exit state
		if(exitState != -1) {
			if(exitState == 0) {
				gameObject.transform.localScale = new Vector3(exitAnim,(1f - exitAnim) * 20f,exitAnim) *0.4f;
				gameObject.transform.position += (1f - exitAnim) * 4f * Vector3.up;
				exitAnim -= 0.05f;
				if(exitAnim < 0.3f) {
					exitState++;
					exitAnim = 0f;
				}
			}
			return;
		}

		if(isFalling) isColliding = false;
		if(isFakeRobot) return;
        float t = Time.deltaTime;
        // Forward speed is 1.1 units per second, 0 while falling, and tripled when
        // fast-forwarding. At 60 fps that is about 0.018 per frame.
        float moveDeltaForward = 1.1f * (isFalling ? 0 : 1) * ((isFastForewarding)? 3 : 1) * t;
        float rotDelta = 50f * ( (isFastForewarding) ? 3 : 1) * t;
		// Every robot reads this key, so all of them toggle freeze together.
		if(Input.GetKeyDown(KeyCode.Space)) freeze = !freeze;
		if(isFalling && !freeze) {
			// Falling speeds up by 0.5 * deltaTime each frame, and the robot drops by the current
			// fallSpeed every frame.
			fallSpeed += 0.5f * t;
            gameObject.transform.localPosition += Vector3.down * fallSpeed;
		}
		//Pull Effect
		if(!freeze && teleportPhase >= 0) {
			if(teleportMoveDist > 0f) {
				gameObject.transform.localPosition = originalPos + (1f-teleportMoveDist) * Vector3.up;
				cloneRobot.gameObject.transform.localPosition = cloneRobot.originalPos - (1f-teleportMoveDist) * Vector3.up;
				teleportMoveDist -= moveDeltaForward;	
			} else {
				// Ends the pull. It removes the clone, puts worldPos on the destination tile, and
				// snaps the robot so movement starts cleanly there.
				teleportMoveDist = 1f;
				teleportPhase = -1;
				Destroy(cloneRobot.gameObject);
				cloneRobot = null;
				worldPos = destinationPos;
				AlignPosition();
				isColliding = false;
				UpdatePossibleDirections();
			}
		}
        
        if (!isRewinding) {
            posSaveIntrval++;
            // Snapshots are skipped once the robot is done or frozen, but the counter keeps
            // running.
            if (posSaveIntrval % 6 == 0 && !isDone && !freeze) {
                positionList.Insert(positionList.Count, new RobotPosData(gameObject.transform.localPosition, gameObject.transform.localRotation, isTurning, rotation, targetRotation,worldPos,dirOverride,turnDirection,facing,fallSpeed));
            }
			
			if(!freeze && !isDone && teleportPhase == -1) {
				if (!isColliding && !isTurning) {
					//FORWARDS MOVEMENT
					gameObject.transform.localPosition += gameObject.transform.forward * moveDeltaForward;
					AlignRotation();
					//Calculate the directions avaliable
					UpdatePossibleDirections();
				} else if (isColliding && !isTurning && !impact) {
					// Steps back by 1.1 times this frame's step to leave the overlap, snaps to the
					// grid, and starts a quarter turn. By default red turns +90 and blue turns
					// -90. If only one side is free, the robot turns toward it: a blue robot with
					// only its right free gets turnDirection 1.
					gameObject.transform.localPosition -= gameObject.transform.forward * moveDeltaForward * 1.1f;
					AlignPosition();
					//TURN MOVEMENT
					turnDirection = robotType == TileDatabase.BlockTypes.RED ? 1f : -1f;
					if(!canGoLeft && canGoRight) turnDirection = 1f;
					if(canGoLeft && !canGoRight) turnDirection = -1f;
					targetRotation = rotation + 90f * turnDirection;
					isTurning = true;
					isColliding = false;
					turnTicks = 0;
				} if (isTurning) {
					turnTicks++;
					
					if (rotation < targetRotation) {
						rotation += turnDirection * rotDelta;
					} else if (rotation > targetRotation) {
						rotation += turnDirection * rotDelta;
					}
	
					// The turn finishes when less than 2 degrees remain. rotDelta takes the
					// leftover so the transform lands exactly on target. For example, at rotation
					// 89.73, target 90 and rotDelta 0.83, rotDelta becomes 1.1, and the earlier
					// 88.9 plus 1.1 makes 90.
					if ((targetRotation - rotation) * turnDirection < 2) {
						rotDelta -= (rotation - targetRotation) * turnDirection;
						rotation = targetRotation;
						isTurning = false;
						turnTicks = 0;
					}
					isColliding = false;
					// The model is rotated by the same step added to rotation, so the transform
					// and the rotation value stay in sync.
					gameObject.transform.RotateAround(this.gameObject.GetComponent<BoxCollider>().bounds.center,Vector3.up,turnDirection * rotDelta);
				}
				//Tile Triggering
				Vector3 tileCoord = gameObject.transform.localPosition + new Vector3(Mathf.Floor(level.levelSize.x / 2f)+0.5f, 0, Mathf.Floor(level.levelSize.z/2f)+0.5f);
					//This Renders Collision instead of using Unity Collision
				bool inRange = Range(tileCoord.x, moveDeltaForward) && Range(tileCoord.z, moveDeltaForward);
			
				if(inRange) {
					// The robot starts falling if the cell below is empty, air, or not solid.
					if(level.GetTileAt(worldPos + Vector3.down) == null || (level.GetTileAt(worldPos + Vector3.down) != null && level.GetTileAt(worldPos + Vector3.down).isAir) || (level.GetTileAt(worldPos + Vector3.down) != null && !level.GetTileAt(worldPos + Vector3.down).prefabData.isSolidBlock)) {
						isFalling = true;
					}
					if(level.GetTileAt(worldPos) != null && level.GetTileAt(worldPos).blockId == TileDatabase.exitPoint.tileId) {
						// Exit colour: red if blockData contains "r" in any case, otherwise blue.
						TileDatabase.BlockTypes exitType = (level.GetTileAt(worldPos).blockData.ToLower().Contains("r")) ? TileDatabase.BlockTypes.RED : TileDatabase.BlockTypes.BLUE;
						if(robotType == exitType) {
							isDone = true;
							controller.OnRobotDone(robotID);
						}
					} else if(level.GetTileAt(worldPos) != null && level.GetTileAt(worldPos).blockId == TileDatabase.portalBlock.tileId) {
						PortalBlock src = level.GetTileAt(worldPos).gameObject.GetComponent<PortalBlock>();
						if(src.destinationBlock != null) {
							teleportPhase = 0;
							cloneRobotObject = Instantiate(prefabObject);
							cloneRobot = cloneRobotObject.AddComponent<Robot>();
							cloneRobot.SetupRobot(level,controller,prefabObject,robotSpawner,robotType,gameObject.transform.localPosition,gameObject.transform.rotation);
							gameObject.transform.localPosition = src.destinationBlock.worldPos - offset - new Vector3(0,1f,0);
							destinationPos = src.destinationBlock.worldPos;
						}
					}
					if(level.GetTileAt(GetRelativeCoord(Direction.BACKWARDS) + Vector3.down) != null) {
						
					}
				}
				// Updated on every moving frame, so a pull that starts this frame rises from the
				// position just after the jump.
				originalPos = gameObject.transform.localPosition;
			}
        } else {
            revindDelay++;
            // One snapshot is restored every third frame, while snapshots were saved every sixth.
            // At a steady frame rate, rewinding therefore replays at twice recorded speed.
            if (revindDelay == 3) {
                DoRevind();
                revindDelay = 0;
            }
        }
        // OnCollision sets impact on landing. Clearing it here means a landing blocks the
        // collision turn for only one Update.
        impact = false;
		// Runs after movement, so isColliding set here takes effect on the next frame.
		HardCollisionTest();
	}

	//Invisible Wall Detector


	void HardCollisionTest() {
		// Checks every tile against the robot's box. Tiles are skipped while turning, and tile
		// objects whose names contain "r" are ignored. Other names must parse as "(x, y, z)", or
		// GetVectorFromString throws. This only ever sets isColliding; it never clears it.
		foreach(TileData tile in level.tileDataList) {
		if(tile.IsCollidingWith(GetComponent<BoxCollider>())) {
			if(tile.prefabData.isSolidBlock && !isTurning && !tile.gameObject.name.Contains("r") && level.GetTileAt(GetVectorFromString(tile.gameObject.name)) != null) {
				isColliding = true;
				break;
			}
		}}
	}

	public bool IsCollidingWith(BoxCollider collider) {
		return gameObject.GetComponent<BoxCollider>().bounds.Intersects(collider.bounds);
	}

    void UpdatePossibleDirections() {
        // Converts the local position to grid coordinates, the inverse of offset. With levelSize.x
        // = 9, local 1.5 becomes 1.5 - 0.5 + 4 = 5.
        worldPos = (gameObject.transform.localPosition - new Vector3(0.5f, 0.5f, 0.5f) + new Vector3(Mathf.Floor(level.levelSize.x / 2f), 0, Mathf.Floor(level.levelSize.z / 2f))).Round();
        // Snaps the yaw to the nearest 90 degrees and reduces it to an index. For example, 268
        // becomes 270, which gives 3.
        facing = (int) (AlignRotation(rotation, 90f) / 90f).Mod(4);
        //Add the possible directions if the side is free
        if (facing == 2) {
            leftBlock = worldPos + new Vector3(1, 0, 0);
            rightBlock = worldPos + new Vector3(-1, 0, 0);
        } else if (facing == 3) {
            leftBlock = worldPos + new Vector3(0, 0, -1);
            rightBlock = worldPos + new Vector3(0, 0, 1);
        } else if (facing == 0) {
            leftBlock = worldPos + new Vector3(-1, 0, 0);
            rightBlock = worldPos + new Vector3(1, 0, 0);
        } else if (facing == 1) {
            leftBlock = worldPos + new Vector3(0, 0, 1);
            rightBlock = worldPos + new Vector3(0, 0, -1);
        }
        canGoLeft = level.GetTileAt(leftBlock) == null || (level.GetTileAt(leftBlock) != null && !level.GetTileAt(leftBlock).prefabData.isSolidBlock);
        canGoRight =  level.GetTileAt(rightBlock) == null || (level.GetTileAt(rightBlock) != null && !level.GetTileAt(rightBlock).prefabData.isSolidBlock);
    }

    /// <summary>
    /// Restores the newest snapshot and removes it. An empty list leaves everything unchanged. It
    /// also clears done, falling and freeze, but not the teleport or exit state.
    /// </summary>
    public void DoRevind() {
        int paramCount = positionList.Count;
        if (paramCount > 0) {
            gameObject.transform.localPosition = positionList[paramCount - 1].positionVec;
			gameObject.transform.localRotation = positionList[paramCount - 1].rotationQuat;
			isTurning = positionList[paramCount - 1].isTurning;
			rotation = positionList[paramCount - 1].rotation;
			targetRotation = positionList[paramCount - 1].targetRotation;
			worldPos = positionList[paramCount - 1].worldPos;
            dirOverride = positionList[paramCount - 1].dirOverride;
            turnDirection = positionList[paramCount - 1].turnDirection;
            facing = positionList[paramCount - 1].facing;
            fallSpeed = positionList[paramCount - 1].fallSpeed;
            positionList.RemoveAt(paramCount - 1);
			isDone = false;
            isFalling = false;
			freeze = false;
            paramCount--;
        }
    }

    public void OnCollision(Collider coll, bool enter) {
        // Touching a collider whose name starts with "Void" stops falling, freezes the robot, and
        // moves both the transform and worldPos 2000 units down.
        if(coll.name.StartsWith("Void")) {
			isFalling = false;
            fallSpeed = 0f;
            freeze = true;
			gameObject.transform.localPosition += Vector3.down * 2000; worldPos += Vector3.down * 2000;
			return;
        }
        // A collider whose name has no "r" must be named "(x, y, z)" for a level tile, or
        // GetVectorFromString throws. Any other collider just mirrors enter or exit into
        // isColliding.
        if (!coll.name.ToLower().Contains("r") && level.GetTileAt(GetVectorFromString(coll.name)) != null) {
            if (isFalling) {
                isFalling = false;
                fallSpeed = 0f;
                Vector3 re = gameObject.transform.position;
                // Lands on the tile top by snapping world y to the next half unit below. For
                // example, y 3.8 becomes 3.5.
                re.y = Mathf.Floor(re.y) + 0.5f;
                gameObject.transform.position = re;
                impact = true;
                isTurning = false;
                enter = false;
                isColliding = false;
                targetRotation = rotation;
                
            } else {
                TileData otherData = level.GetTileAt(GetVectorFromString(coll.name));
                if(otherData.prefabData.isSolidBlock && !isTurning) {
					Debug.Log("Collide");
                }
            }
        } else {
            isColliding = enter;
        }
    }
    //Rotation alignment
    void AlignRotation() {
		// Snaps each Euler angle to the nearest multiple of 90. For example, 88.7 becomes 90.
		Vector3 re = gameObject.transform.localRotation.eulerAngles;
		re /= 90;
		re = re.Round();
		re *= 90;
		gameObject.transform.localRotation = Quaternion.Euler(re);
    }

	void AlignPosition() {
		// Snaps each axis to the tile grid only if it is within 0.1 of it. For example, x 2.45
		// becomes 2.95, which rounds to 3, giving 2.5. An axis farther off is left as is.
		Vector3 re = gameObject.transform.localPosition + new Vector3(0.5f,0.5f,0.5f);
		if(Range(re.x, 0.2f)) {
			re.x = Mathf.Round(re.x);
		}
		if(Range(re.y, 0.2f)) {
			re.y = Mathf.Round(re.y);
		}
		if(Range(re.z, 0.2f)) {
			re.z = Mathf.Round(re.z);
		}
		gameObject.transform.localPosition = re - new Vector3(0.5f,0.5f,0.5f);
	}

    /// <summary>
    /// Rounds a value to the nearest multiple of angle. For example, (130, 90) gives 1.44, then 1,
    /// then 90.
    /// </summary>
    float AlignRotation(float input, float angle) {
        input /= angle;
        input = Mathf.Round(input);
        input *= angle;
        return input;
    }

    /// <summary>
    /// True when f is within range / 2 of its nearest integer. For example, Range(2.93, 0.2) is
    /// true because 2.93 lies between 2.9 and 3.1.
    /// </summary>
    bool Range(float f, float range) {
        float base1 = Mathf.Round(f);
        return f >= (base1 - (range / 2f)) && f <= (base1 + (range / 2f));
    }

    /// <summary>
    /// Parses names such as "(3, 1, 4)". Spaces and the outer brackets are removed, and each part
    /// is truncated toward zero, so "2.7" becomes 2. float.Parse uses the current culture's decimal
    /// separator.
    /// </summary>
    Vector3 GetVectorFromString(string str) {
        if (str.StartsWith("(")) {
            str = str.Substring(1);
        }
        if (str.EndsWith(")")) {
            str = str.Substring(0, str.Length - 1);
        }
        str = str.Replace(" ",string.Empty);

        return new Vector3((int) float.Parse(str.Split(',')[0]),(int) float.Parse(str.Split(',')[1]),(int) float.Parse(str.Split(',')[2]));
    }

    /// <summary>
    /// Looks only at direct children. "box" parts become translucent with premultiplied alpha, 0.7
    /// opacity and the transparent render queue. "frame" and "face" parts glow in a darker shade.
    /// Reading .material gives each renderer its own copy.
    /// </summary>
    void ApplyColorOnRobot(GameObject robot, Material mat, Color color) {
        for(int i = 0; i < robot.transform.childCount; i++) {
			Transform child = robot.transform.GetChild(i);
			if(child.name.Contains("box")) {
				Material childM = child.GetComponent<MeshRenderer>().material;
				childM.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
				childM.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
				childM.SetInt("_ZWrite", 0);
				childM.DisableKeyword("_ALPHATEST_ON");
				childM.DisableKeyword("_ALPHABLEND_ON");
				childM.EnableKeyword("_ALPHAPREMULTIPLY_ON");
				childM.renderQueue = 3000;
				childM.color = color.SetAlpha(0.7f);
			} else if(child.name.Contains("frame")) {
				child.GetComponent<MeshRenderer>().material.EnableKeyword("_EMISSION");
				child.GetComponent<MeshRenderer>().material.color = color.Darker(0.7f);
				child.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor",color.Darker(0.7f));
			} else if(child.name.Contains("face")) {
				child.GetComponent<MeshRenderer>().material.EnableKeyword("_EMISSION");
				child.GetComponent<MeshRenderer>().material.color = color.Darker(0.7f);
				child.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor",color.Darker(0.7f));
			}
		}
    }

	void UpdateLabel(object text) {
		// Places the debug label 2 units below the robot.
		labeler.UpdateLabel(labelID, text, gameObject.GetComponent<BoxCollider>().transform.position - new Vector3(0,2f,0));
	}

	public void BeginExitAnimation() {
		exitState = 0;

	}

	/// <summary>
	/// This function will return the relative localposition to an agent
	/// 
	/// For Forewards: returns coordinates in front of the agent
	/// For Backwards: returns the coordiantes behind the agent
	/// For RRIGT: returns the coordiantes of the right of the agent
	/// For LEFT: returns the coordiantes of the left of the agent
	/// UP: returns the coordiantes above of the agent
	/// DOWN": returns the coordiantes below of the agent
	/// </summary>
	/// <param name="dir">The direction relative</param>
	/// <returns>The vector3 in world space</returns>
	public Vector3 GetRelativeCoord(Direction dir) {
		// Adds a world-space axis of the transform to the grid position, local plus offset, and
		// rounds. The result is the neighbouring grid cell in that direction.
		Vector3 posiorNeg = Vector3.zero;
		if(dir == Direction.FOREWARDS) {
			posiorNeg = gameObject.transform.forward;
		} if(dir == Direction.BACKWARDS) {
			posiorNeg = gameObject.transform.forward * -1;
		} if(dir == Direction.RRIGT) {
			posiorNeg = gameObject.transform.right;
		} if(dir == Direction.LEFT) {
			posiorNeg = gameObject.transform.right * -1;
		} if(dir == Direction.UP) {
			posiorNeg = gameObject.transform.up;
		} if(dir == Direction.DOWN) {
			posiorNeg = gameObject.transform.up * -1;
		}
		return (gameObject.transform.localPosition + offset + posiorNeg).Round();
	}

	public Robot Delete() {
		// Destroy takes effect at the end of the frame, so the returned reference is still usable
		// this frame.
		Destroy(gameObject);
		labeler.RemoveLabel(labelID);
		return this;
	}

}
