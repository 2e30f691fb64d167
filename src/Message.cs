/*
 * Plain holder pairing a text string with a float time value.
 */
using UnityEngine;

public class Message {
	
	public string _text;
	public float	_time;
	
	public Message() {}
}
