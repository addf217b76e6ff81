// Stand-ins for the car camera components of a third-party vehicle package: behaviours with
// nothing of their own; gameplay only turns them off.
using UnityEngine;

public class RCCCarCamera : MonoBehaviour {
}

public class RCCCamManager : MonoBehaviour {
}
