/*
 * Holds the settings read from config.ini, which load on first use and reload through LoadConfig,
 * plus 2π constants and a console logger that separates its arguments with spaces.
 */
using System;

namespace Alralia {
	
	/**
	 * Contains static methods for general usage.
	 */ 
	public static class AppConfig {
		public const double TwoPI = Math.PI * 2;
		public const float TwoPIf = (float)Math.PI * 2;
		
		public static Ini Config;
		
		// Static constructor
		static AppConfig() {
			LoadConfig();
		}
		
	
		public static void LoadConfig() {
			Config = new Ini("config.ini");
		}
		
		
		public static void Log(params Object[] args) {
			foreach (Object obj in args) {
				Console.Write("{0} ", obj);
			}
			Console.WriteLine();
		}
	}
}
