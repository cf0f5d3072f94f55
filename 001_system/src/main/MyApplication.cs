/*
 * Supplies the framework with the game's form manager singleton and Unity's application identifier
 * as the package name.
 */
using bririlin.unity.form;

namespace main
{
	/// <summary>The game's application object.</summary>
	public class MyApplication : IApplication
	{
		public override FormManagerBase GetFormManager()
		{
			return form.FormManager.GetInstance();
		}

		public override string GetPackageName()
		{
			return UnityEngine.Application.identifier;
		}
	}
}
