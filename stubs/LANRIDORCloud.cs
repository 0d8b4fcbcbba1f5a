// Working replacement for the cloud sheet service: no cloud is reached here, so a book is read from
// its local copy, BOOKID.json beside the program, which holds each sheet as a list of rows.
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class LANRIDORCloud
{
	public static void FetchBook(string bookId, Action<string, bool> callback)
	{
		Engine.Later(delegate { callback(bookId, false); });
	}

	public static T[] ReadSheet<T>(string bookId, string sheet)
	{
		string path = Path.Combine(AppContext.BaseDirectory, bookId + ".json");
		JsonElement rows;
		if (!File.Exists(path) || !JsonDocument.Parse(File.ReadAllText(path)).RootElement.TryGetProperty(sheet, out rows))
			return null;
		return JsonSerializer.Deserialize<T[]>(rows.GetRawText(), new JsonSerializerOptions { IncludeFields = true });
	}
}
