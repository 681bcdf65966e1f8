/*
 * Drives the Result, TestScript and TxDraw scenes through Host and checks what they list, print,
 * load and draw. Each test gets a new instance, so the constructor first gives it a fresh
 * temporary working directory with its own data/_TMT02.csv, captures the console and resets
 * Condition's flags. Tests then load a scene, feed frames and read the outcome through Host's
 * helpers and the captured output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scenes share Condition's flags, the input and the scene loaded, so these tests stay in one
// class, which xunit runs one test at a time.
public class SceneTests
{
    /// <summary>
    /// Ranked by TotalRT ascending across both parts; the last row, at 69000, is the run the scene
    /// reports and comes 7th of 9.
    /// </summary>
    private static readonly string[] runs =
    {
        "Ann,2026/12/01,10:00,A,25,30000",
        "Ben,2026/12/01,10:05,B,25,75000",
        "Cal,2026/12/02,11:00,A,25,28000",
        "Dee,2026/12/02,11:05,B,25,65000",
        "Eve,2026/12/03,12:00,A,25,35000",
        "Fay,2026/12/03,12:05,B,25,72000",
        "Gus,2026/12/04,13:00,B,13,26000",
        "Ivo,2026/12/04,13:02,A,25,40000",
        "Hal,2026/12/04,13:05,B,25,69000",
    };
    private static readonly Color white = new Color(1, 1, 1), yellow = new Color(1, 1, 0);
    private readonly StringWriter output = new StringWriter();

    public SceneTests()
    {
        // The data file is written relative to this new directory, so each test reads only its own
        // rows.
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        Directory.CreateDirectory("data");
        Data(runs);
        Console.SetOut(output);
        // As for a run that passed through Condition; left false, Result loads Condition at once,
        // as the second test shows.
        Condition.flag_initialized = true;
        Condition.flag_refine = false;
        Condition.flag_english = false;
    }

    /// <summary>
    /// The header line is always written, so Data() with no rows gives a header-only file.
    /// </summary>
    private static void Data(params string[] rows) =>
        File.WriteAllLines("data/_TMT02.csv", rows.Prepend("Participant,Date,Time,Part,NItems,TotalRT"));

    private static List<TextMeshProUGUI> Rows() =>
        Host.Labels().Select(label => label.GetComponent<TextMeshProUGUI>()).ToList();

    /// <summary>
    /// The text after the last "|  ", the name at the end of a row such as the seventh one below.
    /// </summary>
    private static IEnumerable<string> Names() => Rows().Select(row => row.text.Split("|  ").Last());

    [Fact]
    public void ResultRanksTheRunsAndHighlightsTheLatest()
    {
        Host.Load("Result");
        var result = Host.Script<Result>();
        Assert.Equal(new[] { "Gus", "Cal", "Ann", "Eve", "Ivo", "Dee", "Hal", "Fay", "Ben" }, Names());
        Assert.Equal("   7  |  B 25  |  2026/12/04 (13:05)  |  69.00  |  Hal", Rows()[6].text);
        Assert.Equal(Enumerable.Range(0, 9).Select(n => n == 6 ? yellow : white), Rows().Select(row => row.color));
        // Rank 7 of 9 gives 7 / 9 = 77.78 %, and 69000 shows as 69.00 seconds.
        Assert.Equal("【結果】Hal さん ／ 記録：69.00 秒 （順位：9 人中 7 位 ／ 上から 77.78 ％）", result.txtMessage.text);
        Assert.Equal(("同条件のみ", "もどる"), (result.txt_tgl_refine.text, result.txt_btn_return.text));
        // The view holds 6 rows, so rank 7 moves the content to centre it.
        Assert.Equal(200, Host.Content().localPosition.y);

        Condition.flag_english = true;
        Host.Load("Result");
        result = Host.Script<Result>();
        Assert.Equal("[RESULT] Hal / 69.00 sec (ranking: 7 out of 9 / 77.78 % from the top)", result.txtMessage.text);
        Assert.Equal(("Same Condition", "Return"), (result.txt_tgl_refine.text, result.txt_btn_return.text));
    }

    [Fact]
    public void ResultGoesToConditionUntilTheSettingsAreInitialized()
    {
        Condition.flag_initialized = false;
        Host.Load("Result");
        Assert.Equal("Condition", Host.scene);
        // Only the host's scene line is printed, since Load does not call Show.
        Assert.Equal("> scene Condition" + Environment.NewLine, output.ToString());
        Assert.True(Condition.flag_initialized);
    }

    [Fact]
    public void RefineListsOnlyTheLatestRunsConditionAndIsKept()
    {
        Host.Load("Result");
        Host.Frame("refine");
        Assert.True(Condition.flag_refine);
        // Only runs of Part B with 25 items stay, so the Part B row with 13 items drops out and
        // the reported run is 2 of 4, 50.00 %.
        Assert.Equal(new[] { "Dee", "Hal", "Fay", "Ben" }, Names());
        Assert.Equal("【結果】Hal さん ／ 記録：69.00 秒 （順位：4 人中 2 位 ／ 上から 50.00 ％）", Host.Script<Result>().txtMessage.text);
        Assert.Equal(0, Host.Content().localPosition.y);

        Host.Load("Result");
        // flag_refine is static and outlives the Load, so the new scene starts refined.
        Assert.True(Host.Script<Result>().tglRefine.isOn);
        Assert.Equal(4, Rows().Count);
        Host.Frame("refine");
        Assert.False(Condition.flag_refine);
        Assert.Equal(9, Rows().Count);
    }

    [Fact]
    public void ReturnButtonAndKeysLoadConditionAndAClickPrintsWhereItHit()
    {
        // Lowercase "return" is the button command; the other words parse as KeyCode keys.
        foreach (var input in new[] { "return", "Escape", "Return", "KeypadEnter", "Space" })
        {
            Host.Load("Result");
            Host.Frame(input);
            Assert.Equal("Condition", Host.scene);
        }
        Host.Load("Result");
        Host.Frame("click 960 540");
        Assert.Equal("Result", Host.scene);
        Assert.Contains("hit: mouse pos = (960.00, 540.00, 0.00)", output.ToString());
        Assert.Contains("rectpos = (0.00, 233.75)", output.ToString());
    }

    [Fact]
    public void ShortRowsKeepTheDefaultsAHeaderOnlyFileListsNothingAndNonNumericFieldsThrow()
    {
        // Missing fields keep DATA2's defaults: the second row has no time or part and the third
        // no NItems, both with TotalRT 0, so they rank above the full row's 30.00.
        Data("Ann,2026/12/01,10:00,A,25,30000", "Ivy,2026/12/05", "Joe,2026/12/06,14:00,B");
        Host.Load("Result");
        Assert.Equal("   1  |   0  |  2026/12/05 ()  |  0.00  |  Ivy", Rows()[0].text);
        Assert.Equal("   2  |  B 0  |  2026/12/06 (14:00)  |  0.00  |  Joe", Rows()[1].text);

        Data();
        Host.Load("Result");
        Assert.Empty(Rows());

        // Parsing "x" as NItems throws, and Run lets the FormatException through unwrapped.
        Data("Ann,2026/12/01,10:00,A,x,30000");
        Assert.Throws<FormatException>(() => Host.Load("Result"));
    }

    [Fact]
    public void TestScriptFillsTheScrollViewWithTwentyRows()
    {
        Host.Load("TestScript");
        // Odd and even rows alternate their normal colour's alpha.
        Assert.Equal(
            Enumerable.Range(1, 20).Select(n => $"{n}番目  RGBA(0.000, 0.000, 0.000, {(n % 2 == 1 ? "0.502" : "0.196")})"),
            Host.Show().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }

    private static string Black()
    {
        var picture = (Texture2D)Host.Script<TxDraw>().GetComponent<RawImage>().texture;
        // Lists x,y of every shown pixel whose red is 0, y ascending, then x.
        return string.Join(" ", from y in Enumerable.Range(0, picture.height)
                                from x in Enumerable.Range(0, picture.width)
                                where picture.shown[x + picture.width * y].r == 0
                                select $"{x},{y}");
    }

    [Fact]
    public void TxDrawDrawsLinesAndPointsAndShowsThemOnRedraw()
    {
        // A line takes one pixel per step along its longer side: 0,0 to 4,1 gives five pixels by
        // x, 9,2 to 10,6 five by y.
        const string drawn = "0,0 1,0 2,1 3,1 4,1 9,2 9,3 10,4 10,5 10,6 13,10 14,10 15,10 11,11 12,11";
        Host.Load("TxDraw");
        // The picture is 16 by 12, so x runs 0 to 15 and y 0 to 11, and the four points outside it
        // leave no mark; nothing is shown until redraw.
        foreach (var line in new[] { "line 0 0 4 1", "line 9 2 10 6", "line 11 11 15 10", "point 99 99", "point -1 0", "point 16 0", "point 0 12" })
            Host.Frame(line);
        Assert.Equal("", Black());
        Host.Frame("redraw");
        Assert.Equal(drawn, Black());

        Host.Load("TxDraw");
        // The same lines drawn from the other end give the same pixels.
        foreach (var line in new[] { "line 4 1 0 0", "line 10 6 9 2", "line 15 10 11 11", "redraw" })
            Host.Frame(line);
        Assert.Equal(drawn, Black());
    }
}
