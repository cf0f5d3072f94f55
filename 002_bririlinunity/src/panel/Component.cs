/*
 * Empty base type that lets every panel part go through one Add call.
 */
using UnityEngine;

namespace bririlin.unity.panel {
	public class Component {
	}
}
