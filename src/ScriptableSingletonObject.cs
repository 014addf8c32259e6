/*
 * Gives lazy access to the single asset of type T found in any Resources folder. The first read of
 * Instance loads every T asset, throws if none exist, warns if there are several, and caches the
 * first one in a static field for later reads.
 */
using System;
using UnityEngine;

public class ScriptableSingletonObject<T> : ScriptableObject 
    where T:ScriptableSingletonObject<T>
{
    static private T instance;
    public static T Instance
    {
        get
        {
            
            if (instance == null)
            {
                
                T[] objs = Resources.LoadAll<T>("");

                
                if (objs == null || objs.Length < 1)
                {
                    throw new Exception("Couldn't find scriptable singleton");
                    
                }
                


                if (objs.Length > 1)
                {
                    Debug.LogWarning("There's more than one instace of the singleton stupid");

                }

                
                instance = objs[0];
            }

            return instance;
        }
        
    }

}
