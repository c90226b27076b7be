/*
 * Class attribute recording where a DefaultResource asset is saved, either as a path or as a flag
 * to save beside the script; AdmobAdsSettings passes a path.
 */
using System;
using UnityEngine;

namespace VelraVel.Common.Runtime.Attributes
{
	/// <summary>
	/// SaveInScriptFolder is ignored if SavePath is assigned.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class )]
	public class DefaultResourceAttribute : Attribute
	{
		public DefaultResourceAttribute( string savePath = "", bool saveInScriptFolder = false )
		{
			SavePath = savePath;
			
			// A null or empty path counts as unset, so only then does the flag keep its argument.
			if ( !string.IsNullOrEmpty( SavePath ) )
			{
				SaveInScriptFolder = false;
			}
			else
			{
				SaveInScriptFolder = saveInScriptFolder;
			}
		}
		
		public bool SaveInScriptFolder { get; private set; }
		
		public string SavePath { get; private set; }
	}
}
