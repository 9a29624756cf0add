// Test helper: runs the start (play.dll) in its own process, as a player would, and keeps what it printed.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

public class GamePlayer
{
	public static readonly string Dll = Path.Combine(AppContext.BaseDirectory, "play.dll");

	/// <summary>
	/// A new GUID per GamePlayer gives each test its own save file. Every Run on the same instance
	/// reuses it, which is how a test carries a save from one start to the next.
	/// </summary>
	public readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");

	public string Output { get; private set; } = "";

	// Runs the game with these arguments and feeds it the commands; returns all it printed.
	public string Run(string args, params string[] commands)
	{
		// The args go in unquoted, so several flags can share one string; only the dll and prefs
		// paths are quoted against spaces.
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Dll + "\" " + args + " --prefs \"" + PrefsFile + "\"")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
			WorkingDirectory = AppContext.BaseDirectory
		};
		using (Process p = Process.Start(info))
		{
			// Both pipes start draining before any command is written, so a game that fills one
			// pipe cannot stall while the test is still writing.
			var stderr = p.StandardError.ReadToEndAsync();
			var stdout = p.StandardOutput.ReadToEndAsync();
			// The trailing "quit" ends the game after the last command; the game then has two
			// minutes to exit before it is killed and the test fails.
			foreach (string c in commands.Concat(new[] { "quit" })) p.StandardInput.WriteLine(c);
			p.StandardInput.Close();
			if (!p.WaitForExit(120000))
			{
				p.Kill();
				throw new TimeoutException("the game did not quit");
			}
			// Stderr is appended after all of stdout, not interleaved, so an error line never sits
			// between a command's echo and what that command printed.
			Output = stdout.Result + stderr.Result;
		}
		return Output;
	}

	// The lines printed after the last "> command" echo that starts with this text.
	public string After(string command)
	{
		// The last echo wins when a command repeats. The text runs to the end of the output,
		// stderr included. A missing echo gives "", so a Contains assert fails instead of
		// throwing.
		int i = Output.LastIndexOf("> " + command, StringComparison.Ordinal);
		return i < 0 ? "" : Output.Substring(i);
	}

	// The start fed as it goes: Do sends commands and returns what they printed, so that the next command can answer it.
	public sealed class Live : IDisposable
	{
		readonly Process p;
		public readonly StringBuilder Output = new StringBuilder();

		public Live(GamePlayer game, string args)
		{
			ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Dll + "\" " + args + " --prefs \"" + game.PrefsFile + "\"")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
				WorkingDirectory = AppContext.BaseDirectory
			};
			p = Process.Start(info);
			// Stderr arrives on another thread, so it goes into Output under the same lock that Do
			// and Dispose take.
			p.ErrorDataReceived += (o, e) => { lock (Output) Output.AppendLine(e.Data); };
			p.BeginErrorReadLine();
		}

		public string Do(params string[] commands)
		{
			StringBuilder said = new StringBuilder();
			foreach (string c in commands)
			{
				p.StandardInput.WriteLine(c);
				// Each command is followed by "frames 0". Its echo is the only end marker Do waits
				// for, so everything before it belongs to the command.
				p.StandardInput.WriteLine("frames 0");
				for (string line = Line(); line != "> frames 0"; line = Line())
				{
					if (line == null) throw new Exception("the game ended or hangs: " + Output + said);
					said.Append(line).Append('\n');
				}
			}
			lock (Output) Output.Append(said);
			return said.ToString();
		}

		string Line()
		{
			var line = p.StandardOutput.ReadLineAsync();
			// Null stands for both a 60-second silence and a closed stream; Do turns either into
			// an exception carrying everything gathered so far.
			return line.Wait(60000) ? line.Result : null;
		}

		public void Dispose()
		{
			p.StandardInput.WriteLine("quit");
			p.StandardInput.Close();
			lock (Output) Output.Append(p.StandardOutput.ReadToEnd());
			if (!p.WaitForExit(60000)) p.Kill();
			// This second wait lets a killed process finish exiting before Dispose returns.
			p.WaitForExit();
		}
	}
}
