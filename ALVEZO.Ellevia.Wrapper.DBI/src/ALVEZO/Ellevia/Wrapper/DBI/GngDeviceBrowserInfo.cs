/*
 * Read-only record of a module: its GUID, name, IP address, network name, version and platform ID
 * as strings, plus two uint state values. Every member is a getter over a private field, with no
 * conversion.
 */
using System;
namespace ALVEZO.Ellevia.Wrapper.DBI
{
	public partial class GngDeviceBrowserInfo
	{
		/// <summary>
		/// The module GUID is held as a string, not a System.Guid, so it compares as text.
		/// </summary>
		private string _ModuleGUID;

		private string _ModuleName;

		private string _IPAddress;

		private string _NetworkName;

		private string _Version;

		private string _PlatformID;

		private uint _ModuleState;

		private uint _ModuleSpecificState;
		public string ModuleGUID
		{
			get
			{
				return this._ModuleGUID;
			}
		}
		public string ModuleName
		{
			get
			{
				return this._ModuleName;
			}
		}
		public string IPAddress
		{
			get
			{
				return this._IPAddress;
			}
		}
		public string NetworkName
		{
			get
			{
				return this._NetworkName;
			}
		}
		public string Version
		{
			get
			{
				return this._Version;
			}
		}
		public string PlatformID
		{
			get
			{
				return this._PlatformID;
			}
		}
		public uint ModuleState
		{
			get
			{
				return this._ModuleState;
			}
		}
		public uint ModuleSpecificState
		{
			get
			{
				return this._ModuleSpecificState;
			}
		}
	}
}
