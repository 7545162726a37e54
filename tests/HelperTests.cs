/*
 * Tests RENRELOR.Base helpers: Evaluator's compiling of expressions, statements and classes at run
 * time, Chinese pinyin initials, appending to a log file, and logging through LogOp.
 */
using System;
using System.IO;
using RENRELOR.Base;
using Xunit;

public class HelperTests
{
    /// <summary>
    /// Path of the assembly under test, passed to the compiled code as a reference.
    /// </summary>
    static readonly string BaseDll = typeof(Evaluator).Assembly.Location;

    [Fact]
    public void EvalAndExecRunTheGeneratedClass()
    {
        Evaluator evaluator = new Evaluator();
        Assert.Equal(3, evaluator.Eval("1+2;", BaseDll, false));
        // Exec takes the reference inside @ signs, unlike the bare path given to Eval.
        Assert.Equal(true, evaluator.Exec("return 1 < 2;", "@" + BaseDll + "@", false));
        // Runcode compiles a class named ClsHelloWorld and returns what its GetValue gives.
        Assert.Equal("hi", evaluator.Runcode("public class ClsHelloWorld { public string GetValue() { return \"hi\"; } }", "", false));
    }

    [Fact]
    public void SourceThatDoesNotCompileGivesNullAndTheErrors()
    {
        Evaluator evaluator = new Evaluator();
        // With the last argument true, a compile error gives null and leaves the errors, including
        // Line:, in ErrorMessage; with false it throws a plain Exception.
        Assert.Null(evaluator.Eval("1 +;", BaseDll, true));
        Assert.Contains("Line:", evaluator.ErrorMessage);
        Assert.Throws<Exception>(() => evaluator.Eval("1 +;", BaseDll, false));
    }

    [Fact]
    public void PinyinInitials()
    {
        Assert.Equal("AGZabc", StrOp.GetPYString("阿国中abc"));
        Assert.Equal("B", StrOp.GetPYChar("八"));
    }

    [Fact]
    public void WriteLogAppendsToTheFile()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        RENRELOR.Base.Common.WriteLog(dir, "a.log", "one");
        RENRELOR.Base.Common.WriteLog(dir, "a.log", "two");
        // Each call adds one line to the same file.
        Assert.Equal(new[] { "one", "two" }, File.ReadAllLines(Path.Combine(dir, "a.log")));
    }

    [Fact]
    public void LogOpWritesThroughTheConfiguredAppender()
    {
        string marker = Guid.NewGuid().ToString("N");
        LogOp.Info("HelperTests", "info " + marker);
        Started(marker);
        string log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", "test.log"));
        Assert.Contains("INFO  HelperTests - info " + marker, log);
        Assert.Contains("方法:Started", log);
        Assert.Contains("[marker=" + marker + "]", log);
    }

    /// <summary>
    /// Kept as a method of its own so that OPStart's log entry names Started as the calling method.
    /// </summary>
    static void Started(string marker)
    {
        LogOp.OPStart("HelperTests", "", marker);
    }
}
