/*
 * Builds generationCount unique serials, each four dash-separated groups of four characters from a
 * 32-symbol alphabet, with each character taken from a cryptographic random source. Start runs as
 * a coroutine. It checks each new serial against all earlier ones through IsOnTheList, writes the
 * first half with their Sha1Sum values to the _1 files and the rest to the _2 files, and yields a
 * frame every 1000 serials.
 */
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Object = System.Object;

[System.Serializable]
public class Generator : MonoBehaviour
{
	private int generationCount = 10000;

	private Array strings;

	/// <summary>
	/// The 32 symbols leave out I, O, U and Z.
	/// </summary>
	private char[] chars = new char[32]
	{
		'0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
		'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'J', 'K',
		'L', 'M', 'N', 'P', 'Q', 'R', 'S', 'T', 'V', 'W',
		'X', 'Y' };

	private static readonly RandomNumberGenerator randomGenerator = RandomNumberGenerator.Create();

	private char RandomChar()
	{
		byte[] buffer = new byte[4];
		randomGenerator.GetBytes(buffer);
		// Because 2^32 is a multiple of 32, the modulo gives every symbol the same chance; for
		// example a value of 37 picks index 5, which is '5'.
		return chars[System.BitConverter.ToUInt32(buffer, 0) % (uint)chars.Length];
	}

	public virtual IEnumerator Start()
	{
		strings = new Array();
		string serial = null;
		string normalPath1 = "ball3d_serials_normal_1.txt";
		string normalPath2 = "ball3d_serials_normal_2.txt";
		string sha1Path1 = "ball3d_serials_sha1_1.txt";
		string sha1Path2 = "ball3d_serials_sha1_2.txt";
		StreamWriter normalWriter1 = File.CreateText(normalPath1);
		StreamWriter normalWriter2 = File.CreateText(normalPath2);
		StreamWriter sha1Writer1 = File.CreateText(sha1Path1);
		StreamWriter sha1Writer2 = File.CreateText(sha1Path2);
		for (uint i = 0u; i < generationCount; i++)
		{
			// Draws again until the serial is not already stored, so each file line is unique
			// across both halves.
			do
			{
				serial = string.Concat("", RandomChar(), RandomChar(), RandomChar(), RandomChar());
				serial += string.Concat("-", RandomChar(), RandomChar(), RandomChar(), RandomChar());
				serial += string.Concat("-", RandomChar(), RandomChar(), RandomChar(), RandomChar());
				serial += string.Concat("-", RandomChar(), RandomChar(), RandomChar(), RandomChar());
			}
			while (IsOnTheList(serial));
			strings.Add(serial);
			// With 10000 serials, indices 0 to 4999 go to the _1 files and 5000 to 9999 to the _2
			// files.
			if (i < generationCount * 0.5f)
			{
				normalWriter1.WriteLine(strings[(int)i]);
				sha1Writer1.WriteLine(StaticVariables.Sha1Sum((string)RuntimeServices.Coerce(strings[(int)i], typeof(string))));
			}
			else
			{
				normalWriter2.WriteLine(strings[(int)i]);
				sha1Writer2.WriteLine(StaticVariables.Sha1Sum((string)RuntimeServices.Coerce(strings[(int)i], typeof(string))));
			}
			// Logs and yields at i = 0, 1000 and so on up to 9000, so the last log shows 90%
			// before DONE.
			if (i % 1000 == 0)
			{
				Debug.Log("Progress: " + ((int)i / (generationCount * 1f) * 100f) + "%");
				yield return null;
			}
		}
		// The writers are closed only after the loop completes; until then the files may be
		// incomplete on disk.
		normalWriter1.Close();
		normalWriter2.Close();
		sha1Writer1.Close();
		sha1Writer2.Close();
		Debug.Log("DONE, count: " + generationCount);
	}

	public virtual bool IsOnTheList(string str)
	{
		// Linear scan over every stored serial, so building n serials costs on the order of n²/2
		// comparisons, about 50 million for 10000.
		for (int i = 0; i < strings.length; i++)
		{
			if (RuntimeServices.EqualityOperator(strings[i], str))
			{
				return true;
			}
		}
		return false;
	}

	public virtual void Main()
	{
	}
}
