using UnityEngine;
using System.IO; //we are going to use files
using System.Runtime.Serialization;//this namespace is used for serialization
using System.Runtime.Serialization.Formatters.Binary;
using DG.Tweening;
using System.Collections.Generic;

public static class Util {

    /// <summary>
    /// Kept as ulong so shifts work across 64 bits; an int 1 would take its shift count modulo 32,
    /// so 1 &lt;&lt; 40 would act as 1 &lt;&lt; 8.
    /// </summary>
    static readonly ulong one = 1;

	/// <summary>
	/// tolerance is compared with the squared distance, so a tolerance of 0.01 accepts points up to
	/// 0.1 units apart. With ignore_Y only X and Z count; the vectors are copies, so the caller's Y
	/// values are untouched.
	/// </summary>
	public static bool IsAlmostSame(Vector3 posA, Vector3 posB, float tolerance, bool ignore_Y = false) {

        // ignore Y coordinate
        if (ignore_Y) {
            posA.y = posB.y = 0;
        }

        return (posA - posB).sqrMagnitude < tolerance;
    }

    // =========================
    // Bit Flag Manipulation
    // =========================
    #region Bit Flag Manipulation
    public static bool IsBitOn(ulong num, int n) {
        // n should be 0 to 63, because C# uses only the low six bits of a ulong shift count; n =
        // 64 acts as n = 0.
        return ((num & ( one << n )) != 0) ? true : false;
    }

    // Use this to set bit
    public static void SetBitOn(ref ulong num, int n) {
        num = num | ( one << n ); //set n-th bit on
    }

    // Use this to set bit
    public static void SetBitOff(ref ulong num, int n) {
        num = num & ~( one << n ); //set n-th bit off
    }

    /// <summary>
    /// returns the total number of bits that are set.
    /// </summary>
    public static int CountSetBit(ulong num) {
        int ret = 0;

        // Each pass clears the lowest set bit, so the loop runs once per set bit: 0b1011 takes
        // three passes and returns 3. Zero returns 0.
        while (num != 0) {
            num &= ( num - 1 );
            ret++;
        }

        return ret;
    }
    #endregion


    // ========================
    //
    // PLAYER SERIALIZATION
    //
    // =======================

    /// <summary>
    /// Restricts the types that may be read back from the save file.
    /// </summary>
    sealed class PlayerDataBinder : SerializationBinder {
        public override System.Type BindToType(string assemblyName, string typeName) {
            // An unresolvable or disallowed type throws instead of returning null, which aborts
            // the whole load.
            System.Type type = System.Type.GetType(typeName + ", " + assemblyName, false);
            if (type != null && IsAllowed(type)) {
                return type;
            }
            throw new SerializationException("Unexpected type in save data: " + typeName);
        }

        static bool IsAllowed(System.Type type) {
            // Arrays are judged by their element type, so int[][] is checked as int.
            while (type.IsArray) {
                type = type.GetElementType();
            }
            // A List<T> passes only when every type argument passes too.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
                foreach (System.Type arg in type.GetGenericArguments()) {
                    if (!IsAllowed(arg))
                        return false;
                }
                return true;
            }
            // Anything else must come from PlayerData's own assembly, or be a primitive, enum,
            // string or decimal.
            return type.Assembly == typeof(PlayerData).Assembly
                || type.IsPrimitive
                || type.IsEnum
                || type == typeof(string)
                || type == typeof(decimal);
        }
    }

    /// <summary>
    /// Save the PlayerData instance serializable data with the Filename.
    /// </summary>
    public static void Save_PlayerData(PlayerData data) {

        // Save and load must use the same path.
        string savePath = Application.persistentDataPath + "/player_00.dat";
        BinaryFormatter formatter = new BinaryFormatter();
        FileStream file;

        if (File.Exists(savePath)) {
            file = File.Open(savePath, FileMode.Open);
        }
        else {
            file = File.Create(savePath);
        }

        formatter.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Load the PlayerData instance by reading the serializable data file with the Filename.
    /// </summary>
    public static PlayerData Load_PlayerData() {

        string savePath = Application.persistentDataPath + "/player_00.dat";

        if (File.Exists(savePath)) {
            BinaryFormatter formatter = new BinaryFormatter();
            // Only loading goes through the binder, so every type PlayerData holds must pass
            // IsAllowed or the load throws.
            formatter.Binder = new PlayerDataBinder();
            using (FileStream file = File.Open(savePath, FileMode.Open)) {
                return (PlayerData)formatter.Deserialize(file);
            }
        }

        // didn't find the file, return default with first character selected
        // and others with default!

        PlayerData retVal = new PlayerData();
        // With no file, a fresh record owning only character 0 is built and written at once, so
        // the next load reads it from disk. _character_collection needs at least one element.
        retVal._high_score = 0;
        retVal._collected_key_piece_count = 0;
        for (int i = 0; i < retVal._character_collection.Length; i++) {
            retVal._character_collection[i] = 0;
        }
        retVal._character_collection[0] = 1;
        retVal._last_played_character = 0;

        Save_PlayerData(retVal);

        return retVal;

    }

    /// <summary>
    /// Keep the material's current color and make it to the Target Color and then back to the originals.
    /// </summary>
    public static void MaterialColorEffect(Renderer rend, Color targetColor, float forward_duration, float backward_duration = 2f) {

        // Reading materials gives this renderer its own instances, so the tint does not reach
        // other objects sharing the material.
        Material[] mats = rend.materials;
        List<Color> originalColors = new List<Color>();

        for (int i = 0; i < mats.Length; i++) {
            // Colors are stored in material order; the revert looks them up by that same index.
            originalColors.Add(mats[i].color);

            mats[i].DOColor(targetColor, forward_duration)
                .OnComplete(() => MaterialColorEffect_OnComplete(rend, originalColors, backward_duration));
        }

    }

    /// <summary>
    /// Set the renderer's material colors as the specified List of Colors.
    /// </summary>
    public static void MaterialColorEffect_OnComplete(Renderer rend, List<Color> origCol, float tween_duration) {

        // A destroyed renderer compares equal to null in Unity, so an object removed during the
        // forward tween is skipped.
        if(rend == null)
            return;
        
        Material[] mats = rend.materials;
        TweenParams param = new TweenParams().SetEase(Ease.OutExpo);

        for (int i = 0; i < mats.Length; i++) {
            mats[i].DOColor(origCol[i], tween_duration).SetAs(param);
        }
    }

    /// <summary>
    /// Return whether internet is online or not.
    /// </summary>
    public static bool IsInternetOnline {
        get {
            // This reports only whether a network route exists, not whether any host is actually
            // reachable.
            if (Application.internetReachability == NetworkReachability.NotReachable)
                return false;
            return true;
        }
    }

	const float MAX_STONE_HEIGHT = 50f;
    const float MAX_STONE_HEIGHT_RANGE = 100f;
    public static bool IsStoneBelow(Vector3 pos) {
        // The ray starts 5 above pos and runs 10 down, so it finds layer 31 colliders within 5
        // units above or below.
        pos.y += 5;
        return Physics.Raycast(pos, Vector3.down, 10, 1 << 31);
	}

    public static GameObject GetStoneBelow(float posZ) {
        RaycastHit rayHit;
        // Probes at x = 0 from y = 50 down 100 units, finding layer 31 stones between y = 50 and y
        // = -50.
        Vector3 pos = new Vector3(0, MAX_STONE_HEIGHT, posZ);
        if (Physics.Raycast(pos, Vector3.down, out rayHit, MAX_STONE_HEIGHT_RANGE, 1 << 31)) {
            return rayHit.collider.gameObject;
        }
		return null;
	}

	/// <summary>
	/// Return Stone position that is located at the highest level and is the nearest.
	/// </summary>
	public static Vector3 FindNearestStonePositionBetweenZ(float fromZ, float toZ) {
		// When no live stone lies strictly between the two Z values, the first stone found is
		// returned, dead or not; with no stones at all this throws.
		int nearestIdx = 0;
		bool found = false;
		// FindObjectsOfType sees only active objects, in no guaranteed order.
		SteppingStone[] stones = GameObject.FindObjectsOfType<SteppingStone>();
		for (int i = 0; i < stones.Length; i++) {
			if(stones[i].IsDead) // dead? skip
				continue;

			// if between near and far
			if (stones[i].transform.position.z > fromZ && stones[i].transform.position.z < toZ) {
				// if previous one is bigger, skip
				if (found && stones[nearestIdx].transform.position.z < stones[i].transform.position.z)
					continue;

				// if this one is nearer, replace
				if (!found || stones[nearestIdx].transform.position.z > stones[i].transform.position.z) {
					nearestIdx = i;
				}
				// if on the same distance but higher, replace
				if (stones[nearestIdx].transform.position.y < stones[i].transform.position.y) {
					nearestIdx = i;
				}
				found = true;
			}
		}

		return stones[nearestIdx].transform.position;

    }

    public static void PauseMovingStonesBetweenZ(float fromZ, float toZ, bool pause) {
		SteppingStone[] stones = GameObject.FindObjectsOfType<SteppingStone>();
		for (int i = 0; i < stones.Length; i++) {
			// if between near and far
			if (stones[i].transform.position.z > fromZ && stones[i].transform.position.z < toZ) {
				if(stones[i].IsMoving)
                    stones[i].PauseMoving(pause);
			}
		}

    }

    public static Transform GetChildTransformByName(Transform fromTransform, string name) {
        // The search includes fromTransform itself but skips inactive children; the first match
        // wins and null means none.
        Transform[] arr_tr = fromTransform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < arr_tr.Length; i++) {
            if(arr_tr[i].name == name) {
                return arr_tr[i];
            }
        }
        return null;
    }
}
