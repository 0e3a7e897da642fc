/*
 * Builds the main file log for a run and writes its startup banner. FileLoggerAndRotator.CreateLog
 * moves any previous log aside to a .bak file. It then returns either a StreamLog that holds the
 * file open or a FileLog that reopens it for each line, both using human-readable formatting.
 * HeaderWriter gathers product, build, platform and machine details into one structured entry
 * framed by separator lines. It caches the username and hostname in static fields, so every call
 * within a process reports the same values.
 */
using System;
using System.IO;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime.InteropServices;

namespace DORNEMEX.Debug
{
    internal class FileLoggerAndRotator
    {
        private ILogHandler m_log;
		public FileLoggerAndRotator () {
        }

		/// <summary>
		/// Keeps only one earlier log. Any older .bak is deleted first because File.Move throws
		/// when the target exists. Any IO failure returns false, and CreateLog then writes to a
		/// fresh name instead.
		/// </summary>
		static bool move_old_log_file_to_backup_location(string filename) {
			var backup_filename = filename + ".bak";
			if (!File.Exists(filename)) {
				return true;
			}
			try {
				if (File.Exists(backup_filename)) {
					File.Delete(backup_filename);
				}
				File.Move(filename, backup_filename);
				File.Delete(filename);
			} catch(Exception) 
			{
				return false;
			}
			return true;
		}

		private static bool should_keep_stream_open() {
			return true;
		}

		public static ILogHandler CreateLog(string fullpath) {
			return CreateLog(fullpath, should_keep_stream_open());
		}
       
		public static ILogHandler CreateLog(string fullpath, bool keep_open) {
			var success = move_old_log_file_to_backup_location(fullpath);
			if (!success) {
				// Next() is non-negative, so "X8" always yields eight hex digits; for example,
				// player.log becomes player.log.0A1B2C3D and the file that could not be moved is
				// left as it is.
				var suffix = "." + (new System.Random()).Next().ToString("X8");
				fullpath = fullpath + suffix;
			}
			ILogFormatter fmt = new HumanReadableFormatter();

			if (keep_open) {
				// Passing false truncates the file. The returned StreamLog keeps this writer and
				// closes it in Close.
				var sw = new StreamWriter(fullpath, false);
				return new StreamLog(sw, fmt);
            } else {
				// FileLog also deletes any file left at this path before its first write.
				return new FileLog(fullpath, fmt);
            }
        }
    }

    class HeaderWriter
    {

		/// <summary>
		/// Filled lazily on first use, so the header and every later caller see one identity per
		/// process.
		/// </summary>
		static string g_fabricated_username;
		static string g_hostname;

        public HeaderWriter()
        {
        }

		static DateTime get_build_date_time() {
			return DORNEMEX.Version.GetBuildDateTime();
		}

		static string get_plat_prefix() {
			return "un";
		}

		static string make_unique_username() {
			var suffix = (new System.Random()).Next().ToString("X8");
			return "u" + suffix;
		}

		static string make_unique_run_identifier() {
			var suffix = (new System.Random()).Next().ToString("X8");
			return get_plat_prefix() + suffix;
		}

		static string remove_whitespace(string s) {
			return s.Replace(' ', '_').Replace('\t', '_');
		}

		public static string get_programname() {
			var pn = UnityEngine.Application.productName;
			if (pn == null || pn == string.Empty) {
				pn = "app";
			}
			return get_plat_prefix() + remove_whitespace(pn);
		}

		public static string get_username() {
			// hey, it's a kludge, but if we're on windows, username won't show up inside of RSyslog, because
			// it is an environment variable, not a unix one. Hack it in here.
			var username_on_windows = System.Environment.GetEnvironmentVariable("username");
			if (username_on_windows != null && username_on_windows != string.Empty) {
				return remove_whitespace(username_on_windows);
			}

			if (g_fabricated_username == null || g_fabricated_username == string.Empty) {
				g_fabricated_username = make_unique_username();
			}
			return g_fabricated_username;
		}

		public static string get_hostname() {
			if (g_hostname == null || g_hostname == string.Empty) {
				var computername = System.Environment.GetEnvironmentVariable("computername");
				// When the variable is missing, the hostname is only the run identifier: "un"
				// followed by eight hex digits.
				if (computername == null) {
					computername = string.Empty;
				}
				computername = remove_whitespace(computername);

				// add the unique ID, too. This is so multiple processes running as the same user on the same machine
				// stand a chance of not clobbering each other.
				g_hostname = computername + make_unique_run_identifier();
			}
			return g_hostname;
		}

        public static void WriteHeader(ILogHandler lh)
        {
            // The separator is passed as a format string with no arguments; it holds no braces, so
            // string.Format leaves it unchanged.
            lh.Log(LogLevel.Report, null, "===========================================================================");
            lh.LogStructured(LogLevel.Report, "Application Startup", 
				new LogFields()
					.Add("ProductName", Application.productName)
					.Add("Version", Application.version)
					.Add("UnityVersion", Application.unityVersion)
					.Add("BuildDateTime", HeaderWriter.get_build_date_time().ToString("o")) // o: 2015-05-02T17:04:58.1240000
					.Add("Platform", Application.platform)
					.Add("Username", get_username())
					.Add("Hostname", get_hostname())
					.Add("VideoDevice", SystemInfo.graphicsDeviceName)
					.Add("ProcessorType", SystemInfo.processorType)
			);
            lh.Log(LogLevel.Report, null, "===========================================================================");
        }
    }
}
