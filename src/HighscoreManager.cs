/*
 * Stores highscores in a database table and loads them back through the DatabaseController
 * singleton. Entries are converted to and from string dictionaries keyed by column name. Add
 * inserts one row, and LoadHighscores requests rows ordered by descending score and passes the
 * parsed entries to a callback. A binary file in persistentDataPath is handled separately:
 * SaveHighscores writes entries to it and ClearAll deletes it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;

using Database;
using Database.Operators;

public class HighscoreManager : Singleton<HighscoreManager> {
	private List<HighscoreData> _highscores;
	public string ScoresFileName = "highscores.sav";

	[Serializable]
	public class HighscoreData {
		public int dbId;
		public string Owner;
		public int Score;
		public int ShipAIndex;
		public int ShipBIndex;
		public int TurretAIndex;
		public int TurretBIndex;

		/// <summary>
		/// dbId is left out here; only FromDictionary reads the id column.
		/// </summary>
		public Dictionary<string, string> AsDictionary() {
			return new Dictionary<string, string>() {
				{ "name", Owner },
				{ "score", Score.ToString() },
				{ "shipA", ShipAIndex.ToString() },
				{ "shipB", ShipBIndex.ToString() },
				{ "turretA", TurretAIndex.ToString() },
				{ "turretB", TurretBIndex.ToString() }
			};
		}

		/// <summary>
		/// A missing column makes the indexer throw KeyNotFoundException. Text that does not parse,
		/// such as "abc", leaves the field at 0.
		/// </summary>
		public static HighscoreData FromDictionary(Dictionary<string, string> dict) {
			var output = new HighscoreData();

			int.TryParse(dict["id"], out output.dbId);
			output.Owner = dict["name"];

			int.TryParse(dict["score"], out output.Score);
			int.TryParse(dict["shipA"], out output.ShipAIndex);
			int.TryParse(dict["shipB"], out output.ShipBIndex);
			int.TryParse(dict["turretA"], out output.TurretAIndex);
			int.TryParse(dict["turretB"], out output.TurretBIndex);

			return output;
		}
	}

	public void Add(HighscoreData entry, bool save = true) {
		// Uses the same table name as LoadHighscores, and nothing is added to _highscores.
		Singleton<DatabaseController>.S.Insert(null, "g001-16", entry.AsDictionary()).Execute();
	}

	public void ClearAll() {
		if (_highscores != null) _highscores.Clear();

		var path = Path.Combine(Application.persistentDataPath, ScoresFileName);
		if (File.Exists(path)) File.Delete(path);
	}

	private void SortData(ref List<HighscoreData> data) {
		if(data == null || data.Count == 0) return;

		// Negating the comparison sorts in descending order, so scores 10, 30, 20 become 30, 20,
		// 10.
		data.Sort((a, b) => -a.Score.CompareTo(b.Score));
	}

	private void SaveHighscores(HighscoreData[] data) {
		var path = Path.Combine(Application.persistentDataPath, ScoresFileName);
		using (var file = File.Create(path))
		using (var writer = new BinaryWriter(file)) {
			var entries = data ?? new HighscoreData[0];
			// The file holds the entry count followed by seven fields per entry in a fixed order,
			// and any reader must use the same order. A null entry is written with default values.
			writer.Write(entries.Length);

			foreach (var item in entries) {
				var entry = item ?? new HighscoreData();
				writer.Write(entry.dbId);
				writer.Write(entry.Owner ?? string.Empty);
				writer.Write(entry.Score);
				writer.Write(entry.ShipAIndex);
				writer.Write(entry.ShipBIndex);
				writer.Write(entry.TurretAIndex);
				writer.Write(entry.TurretBIndex);
			}
		}
	}

	public void LoadHighscores(Action<List<HighscoreData>> callback) {
		var queryCallback = new QueryCallback((string s) => {
			var data = DatabaseController.ParseLoadData(s);
			// A null parse result becomes an empty list, so the callback never receives null.
			callback(data == null ? new List<HighscoreData>() : data.Select(d => HighscoreData.FromDictionary(d)).ToList());
		});

		// Sorting is done by the query's ORDER BY rather than by SortData.
		Singleton<DatabaseController>.S.Load(queryCallback, "g001-16", OrderOperator.Desc("score")).Execute();
	}
}
