/*
 * Wraps each existing line of the text on its own, breaking before any word that would push the
 * line past width; runs of spaces collapse to one.
 */
using UnityEngine;
using System.Text;

public static class StringHelper
{
	// Parte el texto en líneas de como mucho 'width' caracteres, cortando en los espacios.
	public static string StringBreaker(this string text, int width)
	{
		if (text == null)
			return null;

		StringBuilder result = new StringBuilder();
		string[] lines = text.Split('\n');
		for (int l = 0; l < lines.Length; l++)
		{
			if (l > 0)
				result.Append('\n');

			int lineLength = 0;
			foreach (string word in lines[l].Split(' '))
			{
				if (word.Length == 0)
					continue;
				// A word longer than width still goes whole onto its own line; with width 10, "one
				// two three" gives "one two" and then "three", since 7 + 1 + 5 = 13.
				if (lineLength > 0 && lineLength + 1 + word.Length > width)
				{
					result.Append('\n');
					lineLength = 0;
				}
				else if (lineLength > 0)
				{
					result.Append(' ');
					lineLength++;
				}
				result.Append(word);
				lineLength += word.Length;
			}
		}
		return result.ToString();
	}
}
