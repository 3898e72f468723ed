/*
 * Declares an empty component, offered in the Add Component menu, with no fields or behaviour.
 */
using UnityEngine;

[AddComponentMenu("MyScript/script/StagePoint")]
public class StagePoint : MonoBehaviour {

}
