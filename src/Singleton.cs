using UnityEngine;

/// <summary>
/// Derivable singleton
/// </summary>
public class Singleton<T> : MonoBehaviour where T:MonoBehaviour {
	/// <summary>
	/// Set by the first Awake or by FindSingleton.
	/// </summary>
	protected static T instance;
	public static T Instance 
	{
		get 
		{
			if (instance == null)
				instance = FindSingleton();
			
			return instance;
		}
	}
	

	/// <summary>
	/// Only the first instance is kept and survives scene loads; later copies log a warning and
	/// are destroyed.
	/// </summary>
	void Awake()
	{
		if (instance == null) 
		{
			instance = GetComponent<T>();
			DontDestroyOnLoad(gameObject);
			OnAwake();
		}
		else
		{
			Debug.LogWarning("Singleton for class " + typeof(T).ToString() + " already created. Destroying " + name);
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Virtal method that is called after executing awake
	/// </summary>
	protected virtual void OnAwake()
	{}
	
	/// <summary>
	/// Order: an instance already in the scene, then a prefab under Resources if the class has
	/// PrefabAttribute, then a new empty GameObject.
	/// </summary>
	protected static T FindSingleton() 
	{
		instance = GameObject.FindObjectOfType(typeof(T)) as T;
		if (instance == null) 
		{
			System.Type type = typeof(T);

			bool HadPrefabAttrib = System.Attribute.IsDefined(type, typeof(PrefabAttribute));
			// if it have prefab attribute, it means we need to instantiate it
            if (HadPrefabAttrib)
			{
				// get custom attribute dynamically
				PrefabAttribute att = (PrefabAttribute)System.Attribute.GetCustomAttribute(type, typeof(PrefabAttribute));
				// Empty name falls back to the full type name as the Resources path.
				string name = att.Name;
				
				GameObject instGo = null;
				
				string className = type.ToString();
				
				try{
					if (name != string.Empty)
						instGo = (GameObject)GameObject.Instantiate(Resources.Load(name, typeof(GameObject)));
					else
						instGo = (GameObject)GameObject.Instantiate(Resources.Load(className, typeof(GameObject)));
					
					instGo.name = type.ToString();
					
				} catch (System.Exception e) {
					Debug.LogError("could not instantiate prefab even though prefab attribute was set: " + e.Message + "\n" + e.StackTrace);
				}
				// If loading failed, instGo is null and this throws after the error is logged.
				return instGo.GetComponent<T>();
			}
			else
			{
				GameObject go = new GameObject(type.ToString());
				// AddComponent runs Awake at once, so instance is set there too.
				return go.AddComponent<T>();
			}
		}
		else
		{
			return instance;
		}
	}
}
