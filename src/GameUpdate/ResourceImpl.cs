/*
 * Describes one downloadable or bundled resource: its name, optional version, byte size and CRC
 * string. The resource manager builds these from manifest lines and uses CompareTo to decide
 * whether a bundled copy matches a server entry.
 */
using UnityEngine;

namespace GameUpdate
{
	//resource impl
	public class ResourceImpl : IResource ,System.IComparable<IResource>
	{
		private string _resourceName;
		private string _resourceFileName;
		private string _version;
		private long   _size;
		private string _crc; //crc32 check

		public ResourceImpl (string resourceName,string version,long size,string crc)
		{
			_resourceName = resourceName;
			_version = version;
			// The on-disk file name joins name and version with an underscore, so "ui" with
			// version "3" becomes "ui_3".
			_resourceFileName = new System.Text.StringBuilder ().Append (_resourceName).Append ("_").Append (version).ToString ();
			_size = size;
			_crc = crc;
		}

		public ResourceImpl (string resourceName,long size,string crc)
		{
			_resourceName = resourceName;
			_version = string.Empty;
			// Without a version the file name is the bare resource name, and Version is
			// string.Empty, which steers CompareTo into its size-and-CRC branch.
			_resourceFileName = resourceName;
			_size = size;
			_crc = crc;
		}

		public string ResourceName
		{
			get{ return _resourceName;}
		}

		public string ResourceFileName
		{
			get{ return _resourceFileName;}
		}
		
		public string Version
		{
			get{ return _version;}
		}

		public long Size
		{
			get{ return _size;}
		}

		public string CRC
		{
			get{ return _crc;}
		}

		//compare resource: by size and crc when a version is empty, otherwise by resource filename
		public int CompareTo(IResource other)
		{
			// If either side lacks a version, identity rests on content. Sizes 100/100 with equal
			// CRC strings give 0. Sizes 100/120 order by size. Equal sizes with different CRCs
			// order by ordinal CRC text.
			if(_version == string.Empty || other.Version == string.Empty)
			{
				if(_size == other.Size && _crc == other.CRC)
				{
					return 0;
				}
				// A mismatch orders by size, then by CRC.
				if(_size != other.Size)
				{
					return _size.CompareTo(other.Size);
				}
				return string.CompareOrdinal(_crc, other.CRC);
			}
			// When both carry versions, comparing "name_version" strings means a version change
			// alone makes resources unequal.
			return _resourceFileName.CompareTo(other.ResourceFileName);
		}
	}
}
