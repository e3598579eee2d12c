/*
 * Contract for factories that return a GameObject for an enum key.
 */
using UnityEngine;

public interface IFactory<T> where T : System.Enum
{
    GameObject GetObject(T type);
}
