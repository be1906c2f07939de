using System.Collections.Generic;

public static class ArrayExtensions
{
	/// <summary>
	/// A new [rows, columns] array holding the cells of the original that fit; the rest stay default.
	/// </summary>
	public static T[,] ResizeArray<T>(this T[,] original, int rows, int columns)
	{
		T[,] result = new T[rows, columns];
		int minRows = System.Math.Min(rows, original.GetLength(0));
		int minColumns = System.Math.Min(columns, original.GetLength(1));
		for (int i = 0; i < minRows; i++)
		{
			for (int j = 0; j < minColumns; j++)
			{
				result[i, j] = original[i, j];
			}
		}
		return result;
	}

	/// <summary>
	/// Shuffles the list in place (Fisher-Yates).
	/// </summary>
	public static void Shuffle<T>(this IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T value = list[i];
			list[i] = list[j];
			list[j] = value;
		}
	}
}
