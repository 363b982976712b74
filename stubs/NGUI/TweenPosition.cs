// Stand-in for NGUI's TweenPosition: a slide animation that plays while the behaviour is enabled.
// The game only enables it; the motion itself is not reproduced.
using UnityEngine;

public class TweenPosition : MonoBehaviour
{
}
