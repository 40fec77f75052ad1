// Highscores and the query builder, run on the server stand-in (README's test command), and their rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Database;
using Database.Operators;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Tests that touch table g001-16 truncate it first, so rows left by an earlier test cannot change
/// another test's results.
/// </summary>
public class DatabaseTests : Checked
{
    /// <summary>
    /// The callback is assigned before Execute so a reply is captured even if it comes back during
    /// Execute. The scene is then stepped up to 100 times until text is set. If no callback
    /// arrives, the result is null, which AFailedRequestReachesNoCallback relies on.
    /// </summary>
    static string Run(QueryHandler query)
    {
        string text = null;
        query.callback = s => text = s;
        query.Execute();
        for (int i = 0; i < 100 && text == null; i++) Step();
        return text;
    }

    /// <summary>
    /// Runs the truncate and waits for its reply, so the table is empty before the test goes on.
    /// </summary>
    static void Truncate() => Run(DatabaseController.S.Truncate(null, "g001-16"));

    /// <summary>
    /// Polls like Run. Each row reads owner, score, ShipAIndex, ShipBIndex. If no list arrives
    /// within 100 steps, rows stays null and Select throws ArgumentNullException at once.
    /// </summary>
    static IEnumerable<string> Highscores()
    {
        List<HighscoreManager.HighscoreData> rows = null;
        HighscoreManager.S.LoadHighscores(list => rows = list);
        for (int i = 0; i < 100 && rows == null; i++) Step();
        return rows.Select(r => $"{r.Owner} {r.Score} {r.ShipAIndex} {r.ShipBIndex}");
    }

    /// <summary>
    /// The score is sent as text, so Row("ann", 5) gives name=ann and score="5".
    /// </summary>
    static Dictionary<string, string> Row(string name, int score) => new Dictionary<string, string> { { "name", name }, { "score", score.ToString() } };

    [Fact]
    public void Job07_Highscores()
    {
        // The setup seeds the stored last name "OLD", which the game-over name field must later
        // prefill.
        Round(() => OptionSettingsManager.S.Data.lastName = "OLD");
        Truncate();
        Ship(0).TargetKilled(7, null);
        Ship(0).Hp = 0;
        // Job06_LoseWin shows the state is still Play 4.9 s after a loss and GameOver by 6.4 s, so
        // 6.5 s reaches the game-over screen.
        Seconds(6.5f);
        var field = UIGameOverController.S.NameField;
        Assert.Equal("OLD", field.text);
        field.text = "ACE";
        field.onEndEdit.Invoke("ACE");
        // One Step after Add lets the entry be stored. The expected order puts score 7 before
        // score 1, and LOW's ShipBIndex of 1 shows up as its last number.
        HighscoreManager.S.Add(new HighscoreManager.HighscoreData { Owner = "LOW", Score = 1, ShipBIndex = 1 });
        Step();
        Assert.Equal(new[] { "ACE 7 0 0", "LOW 1 0 1" }, Highscores());
        Assert.Equal("ACE", OptionSettingsManager.S.GetLastName());
        var file = Path.Combine(EngineHost.PersistentDataPath, HighscoreManager.S.ScoresFileName);
        // An empty file is written first, so the last assertion proves ClearAll deletes an
        // existing file rather than merely never creating one.
        File.WriteAllText(file, "");
        HighscoreManager.S.ClearAll();
        Assert.False(File.Exists(file));
    }

    [Fact]
    public void Job08_QueryBuilder()
    {
        Scene(pad: false);
        var db = DatabaseController.S;
        Truncate();
        // Table now holds ann 5, bob 9, cy 7, dee 8.
        foreach (var (name, score) in new[] { ("ann", 5), ("bob", 9), ("cy", 7), ("dee", 8) }) Run(db.Insert(null, "g001-16", Row(name, score)));
        // Traced: IN keeps ann, bob and cy. BETWEEN 6 and 9 drops ann (5). Descending score gives
        // bob 9, cy 7. OFFSET 1 skips bob and LIMIT 1 keeps only cy 7.
        var load = db.Load(null, "g001-16", new[] { "name", "score" },
            new MultiWhereOperator(WhereOperator.In("name", false, "ann", "bob", "cy"), WhereOperator.Between("score", "6", "9")),
            new MultiOrderOperator(OrderOperator.Desc("score"), OrderOperator.Asc("name")), new LimitOperator(1), new OffsetOperator(1));
        // A condition without NOT leaves two spaces after WHERE or AND; in the LIKE query below,
        // NOT fills that slot.
        Assert.Equal("SELECT `name`, `score` FROM `g001-16` WHERE  `name` IN ('ann', 'bob', 'cy') AND  `score` BETWEEN '6' AND '9'"
            + " ORDER BY `score` DESC, `name` ASC LIMIT 1 OFFSET 1", load.query);
        Assert.Equal("cy 7", DatabaseController.ParseLoadData(Run(load)).Select(r => r["name"] + " " + r["score"]).Single());
        // The true flag negates the LIKE, so dee is dropped. The remaining names sorted by score
        // descending are bob 9, cy 7, ann 5.
        var like = db.Load(null, "g001-16", WhereOperator.Like("name", "%e%", true), OrderOperator.Desc("score"));
        Assert.Equal("SELECT * FROM `g001-16` WHERE NOT `name` LIKE '%e%' ORDER BY `score` DESC", like.query);
        Assert.Equal(new[] { "bob", "cy", "ann" }, DatabaseController.ParseLoadData(Run(like)).Select(r => r["name"]));
        // The value is compared against the quoted '8', keeping bob 9 and dee 8, then sorted by
        // name.
        var atLeast = db.Load(null, "g001-16", WhereOperator.Value("score", "8", WhereType.GreaterThanOrEqual), OrderOperator.Asc("name"));
        Assert.Equal("SELECT * FROM `g001-16` WHERE  `score` >= '8' ORDER BY `name` ASC", atLeast.query);
        Assert.Equal(new[] { "bob", "dee" }, DatabaseController.ParseLoadData(Run(atLeast)).Select(r => r["name"]));
    }

    [Fact]
    public void InsertAndWhereQuoteSoQuotesAndBackslashesRoundTrip()
    {
        Scene(pad: false);
        Truncate();
        const string name = @"O'Brien \ x\y";
        // This builder is only inspected, never run. Each quote and each backslash is doubled, a
        // backtick inside a column name is doubled, and a null value becomes ''.
        var insert = DatabaseController.S.Insert(null, "g001-16", new Dictionary<string, string> { { "name", name }, { "sc`ore", null } });
        Assert.Equal(@"INSERT INTO `g001-16` (`name`, `sc``ore`) VALUES ('O''Brien \\ x\\y', '')", insert.query);
        // This second insert is the only row actually stored, which is why the Single calls below
        // can succeed.
        Run(DatabaseController.S.Insert(null, "g001-16", Row(name, 3)));
        // The null in the IN list is written as '' and matches no stored name here.
        var find = DatabaseController.S.Load(null, "g001-16", WhereOperator.In("name", false, name, null));
        Assert.Equal(@"SELECT * FROM `g001-16` WHERE  `name` IN ('O''Brien \\ x\\y', '')", find.query);
        Assert.Equal(name, DatabaseController.ParseLoadData(Run(find)).Single()["name"]);
        // The quote inside the LIKE pattern must be escaped too for the prefix search to find the
        // stored name.
        var like = DatabaseController.S.Load(null, "g001-16", WhereOperator.Like("name", "O'B%"));
        Assert.Equal(name, DatabaseController.ParseLoadData(Run(like)).Single()["name"]);
    }

    [Fact]
    public void ParseLoadDataSplitsRowsOnALiteralBackslashNAndFieldsOnBars()
    {
        // Empty input gives null, while a header line alone gives an empty list.
        Assert.Null(DatabaseController.ParseLoadData(""));
        Assert.Empty(DatabaseController.ParseLoadData("id|name"));
        // Rows split on the two characters backslash and n, which the verbatim string holds
        // literally. The appended "\nc" is a real newline, so it stays inside the last field,
        // giving "b", newline, "c".
        var rows = DatabaseController.ParseLoadData(@"id|name\n1|ann\n2|b" + "\nc");
        Assert.Equal(new[] { "1 ann", "2 b\nc" }, rows.Select(r => r["id"] + " " + r["name"]));
    }

    [Fact]
    public void ABlankNameKeepsThePlaceholderAndTheEntryIsSentOnce()
    {
        Scene(pad: false);
        Truncate();
        UIGameOverController.S.Init(new HighscoreManager.HighscoreData { Owner = "???", Score = 4 }, 4, new GameOverEntry[0]);
        // A name of only spaces must keep the placeholder owner ??? with score 4. The later LATE
        // submit must be ignored, so exactly one row is stored and no last name is saved.
        UIGameOverController.S.Submit("  ");
        UIGameOverController.S.Submit("LATE");
        Step();
        Assert.Equal(new[] { "??? 4 0 0" }, Highscores());
        Assert.Null(OptionSettingsManager.S.Data.lastName);
    }

    [Fact]
    public void AFailedRequestReachesNoCallback()
    {
        Scene(pad: false);
        // The private _phpController field is pointed at a local endpoint where the request is
        // expected to fail. Run then gives up after 100 steps and returns null because no callback
        // was made.
        EngineHost.SetField(DatabaseController.S, "_phpController", "http://127.0.0.1:9/DatabaseController.php");
        Assert.Null(Run(DatabaseController.S.Load(null, "g001-16")));
    }
}
