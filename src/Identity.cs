/*
 * Holds a login identity; each constructor sets a subset of fields and nulls the rest.
 */
using System;

public class Identity {

	public int provider;
	public string id;
	public string name;
	public string auth;
	/// <summary>
	/// No constructor sets this, so it stays null until assigned.
	/// </summary>
	public string secretAuth;
	
	//success login
	public Identity(int provider, String id, String name, String auth) {
		this.provider = provider;
		this.id = id;
		this.name = name;
		this.auth = auth;
	}
	public Identity(int provider, String id, String name) {
		this.provider = provider;
		this.id = id;
		this.name = name;
		this.auth = null;
	}
	
	//request login
	public Identity(int provider) {
		this.provider = provider;
		this.id = null;
		this.name = null;
		this.auth = null;
	}
	/// <summary>
	/// Provider 0 with no id, name or token.
	/// </summary>
	public Identity() {
		this.provider = 0;
		this.id = null;
		this.name = null;
		this.auth = null;
	}
}
