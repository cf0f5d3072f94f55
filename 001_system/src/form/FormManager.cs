using System;
using UnityEngine;
using main;
using main.unity;
using bririlin;
using bririlin.unity;
using bririlin.unity.form;

//--------------------------------------
// フォームマネージャ
//--------------------------------------

namespace form {
	public class FormManager : FormManagerBase {
		//---------------------------------------------------------
		// フィールド
		//---------------------------------------------------------
		private static FormManager instance_ = null;
		private int lastTopFormId_;
		private int lastTopFormType_;
		private int lastTopFormChara_;
		public int loopCounter_;

		//---------------------------------------------------------
		// 静的メソッド
		//---------------------------------------------------------
		/// <summary>FormManager の取得</summary>
		/// <returns>FormManager のインスタンス</returns>
		public static FormManager GetInstance () {
			if (instance_ == null) {
				instance_ = new FormManager ();
			}
			return instance_;
		}

		//---------------------------------------------------------
		// コンストラクタ
		//---------------------------------------------------------
		/// <summary>コンストラクタ</summary>
		internal FormManager () {
			//------------------------
			// フィールド初期化
			//------------------------
			SetTargetFps (20);
			// -1 means no previous top screen, so the first update never counts as the same screen
			// staying on top.
			lastTopFormId_ = -1;
			lastTopFormType_ = -1;
		}

		//-----------------------------------------
		// メソッド
		//-----------------------------------------
		/// <summary>再開</summary>
		public override void Resume () {
			base.Resume ();

		}

		/// <summary>更新前処理</summary>
		protected override void PreUpdate () {
			base.PreUpdate ();
			AppData.GetInstance ().PushEvents ();

			FormBase topForm = GetTopForm ();

			// トップのサブ画面で表示キャラクタが切り替わったら待機を設定
			if (topForm.GetId () == 5) {
				// The cast holds only if every screen with id 5 is a SubForm.
				SubForm topSubForm = (SubForm)topForm;
				// Applies the wait only when the same sub-screen (id 5) of the talk type stayed on top
				// since the previous update and only the character index changed; a change of
				// screen or type just records the new state.
				if (topForm.GetId () == lastTopFormId_ && topSubForm.type_ == SubForm.TYPE_TALK
					&& topSubForm.type_ == lastTopFormType_
					&& topSubForm.humanCharaIndex_ != lastTopFormChara_) {
					topSubForm.wait_ = 5;
				}
				// Type and character are recorded only while the top screen has id 5, so they keep
				// their values while other screens are on top.
				lastTopFormType_ = topSubForm.type_;
				lastTopFormChara_ = topSubForm.humanCharaIndex_;
			}

			lastTopFormId_ = topForm.GetId ();
		}
		
		/// <summary>更新後処理</summary>
		protected override void Updated () {
			// The modulo keeps the counter in 0..Int32.MaxValue-1: at MaxValue-1 the next step
			// gives MaxValue, which wraps to 0 instead of overflowing.
			loopCounter_ = (loopCounter_ + 1) % System.Int32.MaxValue;
			base.Updated ();
		}

		/// <summary>描画前処理</summary>
		protected override void PreDraw () {
			base.PreDraw ();
		}
		
		/// <summary>描画後処理</summary>
		protected override void Drawn () {
			game.ui.Toast.Draw (graphics_);
			base.Drawn ();
		}


	}
}
