using System.Collections.Generic;
using System.Text;

public static class CSVReader
{
	/// <summary>
	/// Splits CSV text into grid[column, row]. Quoted cells may hold commas and doubled quotes. The
	/// row bound is one past the last line, and a missing cell is null.
	/// </summary>
	public static string[,] SplitCsvGrid(string csvText)
	{
		string[] lines = csvText.Replace("\r\n", "\n").TrimEnd('\n').Split('\n');
		List<List<string>> rows = new List<List<string>>();
		int width = 0;
		foreach (string line in lines)
		{
			List<string> row = SplitCsvLine(line);
			width = System.Math.Max(width, row.Count);
			rows.Add(row);
		}
		string[,] grid = new string[width, rows.Count + 1];
		for (int y = 0; y < rows.Count; y++)
		{
			for (int x = 0; x < rows[y].Count; x++)
			{
				grid[x, y] = rows[y][x];
			}
		}
		return grid;
	}

	static List<string> SplitCsvLine(string line)
	{
		List<string> cells = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
			{
				cell.Append('"');
				i++;
			}
			else if (c == '"')
			{
				quoted = !quoted;
			}
			else if (c == ',' && !quoted)
			{
				cells.Add(cell.ToString());
				cell.Length = 0;
			}
			else
			{
				cell.Append(c);
			}
		}
		cells.Add(cell.ToString());
		return cells;
	}
}
