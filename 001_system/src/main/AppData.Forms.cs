using bririlin.unity.form;
using form;

namespace main
{
	/// <summary>The game's screens and the form helpers the screens share.</summary>
	public partial class AppData
	{
		/// <summary>The soft labels by id; a screen shows them with SetSoftLabel and asks for them with IsPushSoftLabel(id).</summary>
		public static string[] softLabels_ = {
			"決定", "はい", "いいえ", "戻る", "メニュー", "次へ", "前へ", "設定",
			"閉じる", "選択", "変更", "公式サイト", "詳細", "中止", "購入", "売却",
			"使用", "装備", "外す", "建設", "移動", "強化", "研究", "出場",
			"一覧", "情報", "並替", "全選択", "解除", "確認", "送る", "受取",
			"ヒント", "スキップ", "早送り", "拡大", "移設",
		};

		public TitleForm frmTitle_;
		public GameForm frmGame_;

		private void CreateForms()
		{
			frmTitle_ = new TitleForm();
			frmGame_ = new GameForm();
			frmRace_ = new RaceForm();
		}

		/// <summary>Whether the top form's soft key labelled softLabels_[id] was pressed.</summary>
		public bool IsPushSoftLabel(int id)
		{
			FormBase top = FormManager.GetInstance().GetTopForm();
			return top != null && top.IsPushSoftLabel(softLabels_[id]);
		}

		public bool Push(FormBase form)
		{
			return FormManager.GetInstance().Push(form);
		}

		public bool IsTopForm(FormBase form)
		{
			return FormManager.GetInstance().GetTopForm() == form;
		}

		/// <summary>Closes every open menu, leaving the screen a menu row has just opened.</summary>
		public bool RemoveAllMenuForms()
		{
			FormManager fm = FormManager.GetInstance();
			for (int i = fm.GetFormsNum() - 1; i >= 0; i--) {
				SubForm f = fm.GetForm(i) as SubForm;
				if (f != null && f.IsMenu()) {
					fm.Pop(f);
				}
			}
			return true;
		}

		/// <summary>The topmost open SubForm of a type, or null.</summary>
		public SubForm GetSubForm(int type)
		{
			FormManager fm = FormManager.GetInstance();
			for (int i = fm.GetFormsNum() - 1; i >= 0; i--) {
				SubForm f = fm.GetForm(i) as SubForm;
				if (f != null && f.type_ == type) {
					return f;
				}
			}
			return null;
		}
	}
}
