/*
 * Interfaces for looking up a named parameter's value and for loading typed assets from a bundle
 * path.
 */
namespace I2.Loc
{
	public interface ILocalizationParamsManager
	{
		string	GetParameterValue ( string Param );
	}

	public interface IResourceManager_Bundles
	{
		UnityEngine.Object LoadFromBundle ( string path, System.Type assetType );
	}
}
