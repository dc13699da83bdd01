/*
 * Start, Update, Open and Close are empty, so calling them does nothing.
 */
using UnityEngine;

public class HowToPlay : MonoBehaviour {
	private void Start() {
	}
	private void Update() {
	}
	public void Open() {
	}
	public void Close() {
	}
}
