using System;

/// <summary>
/// Attribute to instance a prefab derived from monobehaviour.
/// You only need to configure this attribute
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class PrefabAttribute : System.Attribute 
{
	
	/// <summary>
	/// Empty means the prefab is loaded by the class name instead.
	/// </summary>
	private string _name;
	
	/// <summary>
	/// Standard constructor, it uses derived class name to instance prefab
	/// </summary>
	public PrefabAttribute() 
	{
		// Empty tells FindSingleton to load the prefab named after the type.
		this._name = string.Empty;
	}
	
	/// <summary>
	/// Use this to explicit the prefab name
	/// </summary>
	/// <param name='name'>
	/// Name.
	/// </param>
	public PrefabAttribute(string name) 
	{
		this._name = name;
	}
	
	/// <summary>
	/// Gets the name.
	/// </summary>
	/// <value>
	/// The name.
	/// </value>
	public string Name 
	{
		get { return _name; }
	}
}
