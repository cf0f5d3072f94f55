using bririlin.unity.form;
using bririlin.unity.surface;
using bririlin.unity.ui;
using UnityEngine;

namespace main.unity
{
	/// <summary>
	/// The game's start, which the host runs on its GameObject: Awake makes the application, the
	/// screen and the form manager, Start shows the splash, and each Update is one frame.
	/// </summary>
	public class GameMain : MonoBehaviour
	{
		/// <summary>Width of the game's view in game units; the screen's width scales it.</summary>
		public const int GAME_WIDTH = 320;

		private MyApplication app_;
		private form.FormManager formManager_;

		void Awake()
		{
			app_ = new MyApplication();
			float scale = Screen.width * 100f / GAME_WIDTH;
			Canvas.GetInstance().GetSurfaceManager().AddSurface(new SurfaceBase(0, 0, GAME_WIDTH, (int)(Screen.height * 100 / scale), scale));
			AppData.Create();
			formManager_ = form.FormManager.GetInstance();
			gameObject.AddComponent<system.notification.FCMReceiver>();
		}

		void Start()
		{
			SplashForm splash = new SplashForm();
			splash.nextForm_ = AppData.GetInstance().frmTitle_;
			formManager_.Push(splash);
			system.BririlinService.GetInstance().Start();
			system.lobi.MyLobi.GetInstance().Start();
		}

		void Update()
		{
			app_.RunUiQueue();
			formManager_.Update();
			system.BririlinService.GetInstance().Update();
			formManager_.Draw();
		}

		void OnApplicationQuit()
		{
			formManager_.RemoveAllForms();
			system.BririlinService service = system.BririlinService.GetInstance();
			service.SaveAll();
			service.Finish();
			system.lobi.MyLobi.GetInstance().Finish();
			// A recording goes to the replay folder under its time; the saves a replay swapped in go back.
			if (ActionReplay.mode_ == ActionReplay.Modes.Record) {
				string name = System.DateTime.Now.ToString("yyyyMMddHHmmss");
				System.IO.Directory.CreateDirectory(ActionReplay.FOLDER);
				System.IO.File.WriteAllBytes(System.IO.Path.Combine(ActionReplay.FOLDER, name + ".bin"), ActionReplay.Save());
				bririlin.unity.util.Log.Info("[replay] recorded " + name);
			}
			ActionReplay.Restore();
		}

		/// <summary>Whether any form is left to run.</summary>
		public bool IsRunning()
		{
			return formManager_.GetFormsNum() > 0;
		}
	}
}
