// Stand-in for Stan's Assets' SA.Common.Pattern.Singleton<T> (outside service plug-in): one shared instance, made on first use.
// The store namespaces the game imports exist here empty; nothing in them is used.
namespace SA.Common.Pattern
{
	public abstract class Singleton<T> where T : Singleton<T>, new()
	{
		static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
					_instance = new T();
				return _instance;
			}
		}
	}
}

namespace SA.Android.GMS.Store
{
}

namespace SA.iOS.StoreKit
{
}
