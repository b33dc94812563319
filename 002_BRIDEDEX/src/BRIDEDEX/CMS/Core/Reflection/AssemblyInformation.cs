using System.Reflection;
using System.Text;
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;

namespace BRIDEDEX.CMS.Core.Reflection {
	/// <summary>
	/// Informacje o zestawie
	/// </summary>
	public class AssemblyInformation {
		/// <summary>
		/// Pobranie/Ustawienie zestawu danych
		/// </summary>
		public Assembly CurrentAssembly { get; private set; }

		/// <summary>
		/// Tytul w zestawie
		/// </summary>
		public string Title {
			get {
				if (CurrentAssembly == null) {
					return string.Empty;
				}
				
				object[] attributes = CurrentAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
				if( attributes.Length > 0 ) {
					AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
					if (titleAttribute.Title != "")
						return titleAttribute.Title;
				}
				return System.IO.Path.GetFileNameWithoutExtension(CurrentAssembly.CodeBase);
			}
		}

		/// <summary>
		/// Wersja w zestawie
		/// </summary>
		public string Version {
			get {
				if (CurrentAssembly == null) {
					return string.Empty;
				}
				
				// Unlike VersionNumber, this gives an empty string rather than "0.0" when there is
				// no assembly.
				return CurrentAssembly.GetName().Version.ToString();
			}
		}

		/// <summary>
		/// Wersja w zestawie
		/// </summary>
		public Version VersionNumber {
			get {
				if (CurrentAssembly == null) {
					// With no assembly this is 0.0 rather than null, so callers can compare
					// versions without a null check.
					return new Version();
				}

				return CurrentAssembly.GetName().Version;

			}
		}		

		/// <summary>
		/// Opis zestawu
		/// </summary>
		public string Description {
			get {
				if (CurrentAssembly == null) {
					return string.Empty;
				}
				
				object[] attributes = CurrentAssembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
				// A missing attribute gives an empty string, the same as having no assembly.
				if( attributes.Length == 0 ) {
					return "";
				}
				return ((AssemblyDescriptionAttribute)attributes[0]).Description;
			}
		}

		/// <summary>
		/// Opis wersji
		/// </summary>
		public string InformationalVersion {
			get {
				if (CurrentAssembly == null) {
					return string.Empty;
				}
				
				object[] attributes = CurrentAssembly.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false);
				if( attributes.Length == 0 ) {
					return "";
				}
				return ((AssemblyInformationalVersionAttribute)attributes[0]).InformationalVersion;
			}
		}

		/// <summary>
		/// Produkt
		/// </summary>
		public string Product {
			get {
				if (CurrentAssembly == null) {
					return string.Empty;
				}
				
				object[] attributes = CurrentAssembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
				if( attributes.Length == 0 ) {
					return "";
				}
				return ((AssemblyProductAttribute)attributes[0]).Product;
			}
		}

		/// <summary>
		/// Prawa autorskie
		/// </summary>
		public string Copyright {
			get {
				if (CurrentAssembly == null) {
					return string.Empty;
				}
				
				object[] attributes = CurrentAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
				if( attributes.Length == 0 ) {
					return "";
				}
				return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
			}
		}

		/// <summary>
		/// Firma
		/// </summary>
		public string Company {
			get {
				if (CurrentAssembly == null) {
					return string.Empty;
				}
				
				object[] attributes = CurrentAssembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
				if( attributes.Length == 0 ) {
					return "";
				}
				return ((AssemblyCompanyAttribute)attributes[0]).Company;
			}
		}
		
		/// <summary>
		/// Znak towarowy (Trademark)
		/// </summary>
		public string Trademark {
			get {
				if (CurrentAssembly == null) {
					return string.Empty;
				}
				
				object[] attributes = CurrentAssembly.GetCustomAttributes(typeof(AssemblyTrademarkAttribute), false);
				if( attributes.Length > 0 ) {
					AssemblyTrademarkAttribute trademarkAttribute = (AssemblyTrademarkAttribute)attributes[0];
					if (trademarkAttribute.Trademark != "")
						return trademarkAttribute.Trademark;
				}
				// Like Title, a missing or empty trademark falls back to the assembly file name.
				return System.IO.Path.GetFileNameWithoutExtension(CurrentAssembly.CodeBase);
			}
		}

		/// <summary>
		/// Katalog aplikacji
		/// </summary>
		public string ApplicationDir {
			get {
				if (CurrentAssembly == null) {
					return string.Empty;
				}
				// This uses Location, the loaded file's path, while Title and Trademark take their
				// name from CodeBase.
				return Path.GetDirectoryName(CurrentAssembly.Location);
			}
		}

		/// <summary>
		/// Assembly info
		/// </summary>
		public AssemblyInformation(Assembly assembly) {
			CurrentAssembly = assembly;
		}

		/// <summary>
		///  Sprawdzenie czy plik o zadanej nazwie jest w katalogu aplikacji
		/// </summary>
		public bool ApplicationFileExists(string fileName) {
			// With no assembly ApplicationDir is empty, so fileName is looked up relative to the
			// current directory.
			return File.Exists(Path.Combine(ApplicationDir, fileName));
		}

		/// <summary>
		/// Zapisanie pliku z zawartoscia tekstowa w katalogu aplikacji
		/// </summary>
		public void WriteApplicationTextFile(string fileName, string text) {
			// This overwrites any existing file. Encoding.UTF8 writes a byte order mark before the
			// text.
			File.WriteAllText(GetApplicationFilePath(fileName), text, Encoding.UTF8);
		}

		/// <summary>
		/// Pobranie pelnej sciezki pliku w katalogu aplikacji
		/// </summary>
		public string GetApplicationFilePath(string fileName) {
			// Path.Combine returns fileName unchanged when it is rooted, so the result can lie
			// outside ApplicationDir.
			return Path.Combine(ApplicationDir, fileName);
		}

		/// <summary>
		/// Pobranie nazwy pliku DLL na podstawie parametry assembly
		/// </summary>
		public static string GetAssemblyFileName(Assembly assembly) {
			// The extension is kept here, unlike the Title fallback. A null assembly throws.
			return Path.GetFileName(assembly.CodeBase);
		}

		/// <summary>
		/// Pobranie wersji na podstawie parametry assembly
		/// </summary>
		public static string GetAssemblyVersion(Assembly assembly) {
			return assembly.GetName().Version.ToString();
		}
	}
}
