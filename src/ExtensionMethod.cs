/*
 * Extension helpers for XML round-tripping, random ranges and per-frame transform movement.
 * Dictionaries go through the DictionarySerialize surrogate, because XmlSerializer cannot write a
 * Dictionary directly. DictionarySerialize stores keys and values as two parallel arrays.
 * Deserializing reads through an XmlReader whose settings reject DTDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public static class Lib
{
	public const int ONE = 1;

	//Данный метод позволяет сериализировать объект. Важно. объект должен быть либо [Serializable] либо Enum
	public static string SerializeToString(this System.Object obj)
	{
		//Данные для XML сериализации
		XmlSerializer Serializer = new XmlSerializer(obj.GetType());
		StringWriter Data = new StringWriter();
		//Сериализация - записываем obj в формате XML в Data
		Serializer.Serialize(Data, obj);
		return Data.ToString();
	}

	//Данный метод проводит десериализацию строки в объект
	public static TValue DeserializeString<TValue>(this string sourceString)
	{
		//Данные для XML десериализации
		XmlSerializer Serializer = new XmlSerializer(typeof(TValue));
		// DtdProcessing.Prohibit makes the reader throw an XmlException on any DOCTYPE, and a null
		// XmlResolver stops it resolving external resources.
		XmlReader Data = XmlReader.Create(new StringReader(sourceString), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
		return (TValue)Serializer.Deserialize(Data);
	}

	public static string SerializeToString<TKey, TValue>(this Dictionary<TKey, TValue> obj)
	{
		DictionarySerialize<TKey, TValue> dictSerialize = new DictionarySerialize<TKey, TValue>(obj.Count, obj);

		//Данные для XML сериализации
		XmlSerializer Serializer = new XmlSerializer(dictSerialize.GetType());
		StringWriter Data = new StringWriter();
		//Сериализация - записываем dictSerialize в формате XML в Data
		Serializer.Serialize(Data, dictSerialize);
		return Data.ToString();
	}

	public static Dictionary<TKey, TValue> DeserializeString<TKey, TValue>(this string sourceString)
	{
		//Данные для XML десериализации
		XmlSerializer Serializer = new XmlSerializer(typeof(DictionarySerialize<TKey, TValue>));
		XmlReader Data = XmlReader.Create(new StringReader(sourceString), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
        DictionarySerialize<TKey, TValue> dictSerialize = (DictionarySerialize<TKey, TValue>)Serializer.Deserialize(Data);
		return dictSerialize.GetDictionary();
	}

	public static float RandomizePlusMinusValue(this float floatValue, float value)
	{
		// Float Random.Range includes both ends, so 1.0 with value 0.25 gives a result from 0.75
		// to 1.25.
		return UnityEngine.Random.Range(floatValue - value, floatValue + value);
	}

	public static int RandomizePlusMinusValue(this int intValue, int value)
	{
		// Int Random.Range excludes its upper end, so 10 with value 2 gives 8 to 11, never 12.
		return UnityEngine.Random.Range(intValue - value, intValue + value);
	}

	public static void ArrayPassingThrough<T>(this T[] array, Action<int> action)
	{
		for (var j = 0; j < array.Length; j++)
		{
			action(j);
		}
	}

	public static float RandomizeTimer(this float timer)
	{
		// The spread is a fifth of the input, so 5 becomes a value between 4 and 6.
		var randomRange = timer / 5;
		return timer + UnityEngine.Random.Range(-randomRange, randomRange);
	}

	//public method to get a random value (IN INT TYPE, INCLUDED MIN AND MAX)
	public static int GetRandomCount(this MimelixMonoBehaviour mono, int min, int max)
	{
		// max + 1 because int Random.Range excludes its upper bound; mono only makes this callable
		// as an extension.
		return UnityEngine.Random.Range(min, max + 1);
	}

	//public method to get a random value (IN FLOAT TYPE, INCLUDED MIN AND MAX)
	public static float GetRandomCount(this MimelixMonoBehaviour mono, float min, float max)
	{
		return UnityEngine.Random.Range(min, max);
	}

	// знаковый угол в градусах между двумя векторами относительно нормали
	public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 normal)
	{
		// Atan2 of the cross product projected on the normal against the dot product. For example,
		// v1 right, v2 up and a forward normal give atan2(1, 0) = 90, and a backward normal gives
		// -90.
		return Mathf.Atan2(Vector3.Dot(normal, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
	}

	public static void CheckInternetConnection(this MimelixMonoBehaviour mono, Action<bool> action)
	{
		InternetConnection.Instance.CheckInternetConnection(action);
	}

	public static void Lerp(this Transform transform, Vector3 target, float speed)
	{
		// The fraction is Time.deltaTime * speed, so each call covers a share of the remaining gap
		// and motion slows near the target; Lerp clamps fractions above 1.
		transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * speed);
	}

	public static void Slerp(this Transform transform, Vector3 target, float speed)
	{
		// Slerp treats both positions as vectors from the world origin, so the path arcs around
		// the origin.
		transform.position = Vector3.Slerp(transform.position, target, Time.deltaTime * speed);
	}

	public static void LerpEvenly(this Transform transform, Vector3 target, float speed)
	{
		float distance = (transform.position - target).magnitude;
		// Leaving when already at the target avoids dividing by a zero distance below.
		if (distance <= 0f)
		{
			return;
		}
		// Dividing by the distance makes each step about deltaTime * speed units: distance 10,
		// speed 5 and deltaTime 0.02 give a fraction of 0.01, which is a step of 0.1.
		transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * speed / distance);
	}

	public static void SlerpEvenly(this Transform transform, Vector3 target, float speed)
	{
		float distance = (transform.position - target).magnitude;
		if (distance <= 0f)
		{
			return;
		}
		transform.position = Vector3.Slerp(transform.position, target, Time.deltaTime * speed / distance);
	}
}

/// <summary>
/// Surrogate shape for XmlSerializer: Length entries, with Keys[j] paired with Values[j].
/// </summary>
[Serializable]
public class DictionarySerialize<TKey, TValue>
{
    public int Length;
    public TKey[] Keys;
    public TValue[] Values;

    /// <summary>
    /// XmlSerializer needs a public parameterless constructor to create the object when reading.
    /// </summary>
    public DictionarySerialize()
    {
    }

    public DictionarySerialize(int length, Dictionary<TKey, TValue> dict)
    {
        Length = length;
        Keys = new TKey[length];
        Values = new TValue[length];

        for (var j = 0; j < length; j++)
        {
            // A Dictionary enumerates Keys and Values in the same order, so index j pairs them
            // correctly.
            Keys[j] = dict.Keys.ElementAt(j);
            Values[j] = dict.Values.ElementAt(j);
        }
    }

    public Dictionary<TKey, TValue> GetDictionary()
    {
        Dictionary<TKey, TValue> dict = new Dictionary<TKey, TValue>();
        for (var j = 0; j < Length; j++)
        {
            // Dictionary.Add throws ArgumentException if the XML holds the same key twice.
            dict.Add(Keys[j], Values[j]);
        }
        return dict;
    }
}
