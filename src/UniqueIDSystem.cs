/*
 * Hands out sequential integer IDs from a shared counter that Awake resets to 0.
 */
using UnityEngine;

public class UniqueIDSystem : MonoBehaviour {
	public static UniqueIDSystem Shared;

	private int _ids;

	private void Awake() {
		if (Shared != null) {
			Destroy(this.gameObject);
			return;
		}

		Shared = this;
		_ids = 0;
	}

	public static int GetID() {
		var id = Shared._ids;
		Shared._ids++;
		return id;
	}
}
