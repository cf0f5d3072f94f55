/*
 * Draws four sub-window screens of SubForm: a machine development result with the car, its crew
 * and a design-versus-result spec table; a two-page medal history (purchase sets or the coin
 * change log) with a scrolling list; a terms-of-use prompt with two buttons; and a delivery report
 * for a received item. Each method reads form state such as page_, select_, frame_, scrollValue_
 * and the list/value fields, and registers touch regions through GameView.AddTouch. frame_ is the
 * animation clock: slide-ins, sprite steps, sounds and the continue icon are keyed to frame
 * thresholds.
 */
namespace form {
	using main;
	using game;
	using bririlin.unity.ui;
	using bririlin.unity.form;
	using bririlin.unity.graph;
	using surface;
	using java.lang;
	using data;
	using bririlin.unity.util;
	using system;
	using System.Collections.Generic;
	using PaintCar = game.paint.PaintCar;

	public partial class SubForm : MyFormBase, java.lang.JRunnable {

		void TYPE_DEVELOPED_MACHINE_Draw(Graphics g) {
			// Returns without drawing while another form is on top, so a covered form leaves the
			// screen to the top one.
			if(!apdat_.IsTopForm(this)) return;
			Group gr = apdat_.groups_[arg1_];
			Car car = gr.car_;
			data.CarData cd = car.GetData();
			string header = LT("マシンの開発結果");
			// The returned window bounds are used as follows: win[9] and win[6] give the content
			// origin (x, y), and win[8] gives the lower edge where the continue icon is placed.
			int[] win = DrawWindow(g, 203, 190, header, 8, 8, 8, 4);
			// page_ selects which entry of eventIds_ chooses the event resource for this page.
			int eventIdx = eventIds_[page_];
			resEvents_[eventIdx].seb[0].DrawFrame(g, win[9] + 4, win[6] + 4, resEvents_[eventIdx].img, 0, -1);
			int y = win[6] + 4 + 79;
			int fr = 0;
			if (select_ >= list1_.Length && list3_[0] > list3_[1]) {
				fr = frame_;
			}
			resEvents_[eventIdx].DrawSeb(g, 120, y - 39, 1);
			apdat_.DrawCar(g, 120, y - 39 + 24, new PaintCar(car, 4, 0, 0, 0), 0, -1);
			if (gr.GetMemberNum() == 0) {
				int motion = 2;
				if (select_ >= list1_.Length && list3_[0] < list3_[1]) {
					motion = 4;
				}
				resEvents_[eventIdx].DrawSeb(g, 60, y - 1, motion, frame_ % resEvents_[eventIdx].seb[motion].GetMaxFrame());
				resEvents_[eventIdx].DrawSeb(g, 180, y - 1, motion, frame_ % resEvents_[eventIdx].seb[motion].GetMaxFrame());
			} else {
				int memberCount = gr.GetMemberNum();
				int firstSlot = 0;
				// driver_ == -1 means there is no driver: slot 0 stays empty and mechanics fill
				// slots from 1. With a driver, member 0 is the driver, drawn 5 px higher, and
				// mechanic_ is read at i - 1.
				if (gr.driver_ == -1) {
					firstSlot = 1;
				}
				// X offsets from the car's x of 120. Example: driver plus two mechanics use slots
				// 0, 1 and 2, giving x 143, 73 and 167. firstSlot + memberCount must not exceed 7.
				int[] slotX = new int[] { 23, -47, 47, -62, 62, -77, 77 };
				for (int i = 0; i < memberCount; i++) {
					int chIdx = -1;
					int charaY = y - 1;
					if (gr.driver_ == -1) {
						chIdx = ((java.lang.JInteger)gr.mechanic_.ElementAt(i)).IntValue();
					} else if (i == 0) {
						chIdx = gr.driver_;
						charaY = charaY - 5;
					} else {
						chIdx = ((java.lang.JInteger)gr.mechanic_.ElementAt(i - 1)).IntValue();
					}
					int slot = firstSlot + i;
					int body = 3;
					if (select_ >= list1_.Length && list3_[0] < list3_[1]) {
						body = 4;
					}
					// The body frame is shifted by BODY_PARAMS[body][1] - 4 before GetBodyFrame
					// maps it.
					fr = frame_ + AppData.BODY_PARAMS[body][1] - 4;
					apdat_.DrawChara(g, 120 + slotX[slot], charaY, body, apdat_.GetBodyFrame(body, fr), apdat_.characters_[chIdx], 0, -1);
				}
			}
			int py = y + 6;
			py--;
			// Spec ids shown in rows 0 to 2. Row i indexes list1_ (results), list2_ (arrow
			// animation counters) and cd.highRecord_, while spec indexes list5_ (design values)
			// and SPECKNAMES.
			int[] specs = new int[] { 1, 2, 3 };
			// Iteration -1 is the header row. It has no name cell, so only two cells are outlined.
			for (int i = -1; i < specs.Length; i++) {
				g.SetColor(Graphics.GetColorOfRGB(153, 153, 153));
				if (i != -1) {
					g.DrawRect(32, py, 36, 16);
				}
				g.DrawRect(68, py, 37, 16);
				g.DrawRect(105, py, 103, 16);
				// Text sits 3 px into the row and the next row starts 13 px later, giving the 16
				// px pitch of the rectangles.
				py = py + 3;
				if (i == -1) {
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.PushFont(10);
					g.DrawString(LT("設計"), 88, py, Graphics.HCENTER);
					g.PopFont();
					g.DrawString(LT("開発結果"), 158, py, Graphics.HCENTER);
				} else {
					int spec = specs[i];
					g.PushFont(11);
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(data.CarData.SPECKNAMES[spec], 52, py, Graphics.HCENTER);
					g.PopFont();
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString((long)list5_[spec], 100, py, Graphics.RIGHT);
					int numX = 140;
					apdat_.DrawNumImage(g, 23, list1_[i], numX, py + 1, 0, Graphics.RIGHT);
					// The marker sprite appears when a stored high record exists and this result
					// exceeds it.
					if (cd.highRecord_[i] > 0 && cd.highRecord_[i] < list1_[i]) {
						apdat_.resCom_.DrawSeb(g, 201, py + 2, 64);
					}
					// select_ works as a reveal count: only rows below it show the difference.
					// Once select_ reaches list1_.Length, the continue icon is drawn.
					if (i < select_) {
						// Example: design 50 and result 57 give +7, drawn blue with arrow frame 0
						// eased upward. Design 50 and result 46 give -4, drawn red with arrow
						// frame 1 eased downward.
						int value = list1_[i] - list5_[spec];
						if (value == 0) {
							g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						}
						else if (value > 0) {
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 255));
						}
						else {
							g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
						}
						if (value > 0) {
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 255));
							g.DrawString("+" + value, numX + 5, py);
							apdat_.resCom_.DrawSeb(g, numX + 35 + 5, py - 1 + Graph.Easing(3, 0, 5, list2_[i], 80), 51, 0);
						}
						else if (value < 0) {
							g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
							g.DrawString("" + value, numX + 5, py);
							apdat_.resCom_.DrawSeb(g, numX + 35, py - 1 - Graph.Easing(3, 0, 5, list2_[i], 80), 51, 1);
						}
						// The counter is advanced during drawing, so the arrow's easing progresses
						// once per drawn frame.
						list2_[i]++;
					}
				}
				py = py + 13;
			}
			if (select_ >= list1_.Length) {
				apdat_.resCom_.seb[4].Draw(g, 203, win[8] + 3, apdat_.resCom_.img, -1);
			}
			GameView.AddTouch(4);
		}

		void TYPE_MARKET_RIREKI_Draw(Graphics g) {
			// Page 0 lists purchased medal sets from ary1_. Page 1 lists the coin log, newest
			// first.
			string title = page_ == 0 ? LT("メダルの購入履歴") : LT("メダルの増減状況");
			int[] r = DrawWindow(g, 218, 197, BririlinText.LT(title), 9, 24, 21, 4, page_, 2, 0, 0);
			int x = r[9] + 10;
			int y = GetBoxHeaderY(r[6]);
			g.SetColor(60, 100, 200);
			List<system.coin.ui.CoinLogRecord> logCoin = system.coin.MyCoin.GetInstance().GetLog();
			int iNumLog = 0;
			if (page_ == 0) {
				g.SetColor(60, 100, 200);
				g.DrawString(LT("合計"), r[9] + 10, y);
				g.SetColor(30, 30, 30);
				// The Japanese layout passes both value1_ and value2_ to the template, while other
				// languages print only value1_.
				if (Jp()) {
					g.DrawString(LT("<0>枚", "" + value1_ + "\t" + value2_), r[9] + 40, y);
				} else {
					g.DrawString((long)value1_, r[9] + 40, y);
				}
				g.SetColor(60, 100, 200);
				g.DrawString(BririlinText.LT("購入日"), r[7] - 10, y, Graphics.RIGHT);
				iNumLog = ary1_.Size();
			} else {
				g.SetColor(60, 100, 200);
				g.DrawString(LT("直近のﾒﾀﾞﾙの取得・使用履歴"), 120, y, Graphics.HCENTER);
				// The log page shows at most 100 entries.
				iNumLog = AppData.ClampMax(logCoin.Count, 100);
			}
			// The scroll area holds 7 visible rows.
			DrawScroll(g, r, iNumLog, 7, 0, VALUE_SELECT);
			int scrollTop = r[6] + 7 + 2;
			system.billing.MyBilling billing = system.billing.MyBilling.GetInstance();
			system.coin.MyCoin coin = system.coin.MyCoin.GetInstance();
			int[] today = main.Util.ArrayCopy(apdat_.GetCalendar(null, false));
			y = scrollTop;
			// Draws rows scrollValue_ through scrollValue_ + 6, stopping at the entry count, with
			// rows 18 px apart.
			for (int i = scrollValue_; i < scrollValue_ + 7 && i < iNumLog; i++) {
				if (select_ == i) {
					g.SetColor(AppData.COLOR_SELECT_BG);
					g.FillRect(x - 1, y - 1, r[7] - 10 - x + 2, 14);
				}
				// The touch value carries the row index in its low bits via VALUE_SELECT | i.
				GameView.AddTouch(g, 11, x - 1, y - 1, r[7] - 10 - x + 2, 14, VALUE_SELECT | i);
				if (page_ == 0) {
					system.coin.ui.CoinSet set = (system.coin.ui.CoinSet)ary1_.ElementAt(i);
					system.billing.ui.BillingItem item = billing.GetItem(set.ItemId);
					data.ItemData prod = apdat_.SearchProductItem(item.productId_);
					// Expired sets and sets with no coins left are greyed out. Selection then
					// overrides the color.
					int col = (set.Expiration == true || (int)set.Num <= 0) ? Graphics.GetColorOfRGB(128, 128, 128) : Graphics.GetColorOfRGB(30, 30, 30);
					col = select_ == i ? AppData.COLOR_SELECT_TEXT : col;
					g.SetColor(col);
					// For category 3, a scaled medal sprite replaces the icon. The name must
					// contain "|", because the provision value is inserted between nameParts[0]
					// and nameParts[1].
					if (prod.category_ == 3) {
						g.PushMatrix(Matrix.Scale(0.8f, 0.8f, 0f, 0f));
						apdat_.resCom_.DrawSeb(g, r[3] + 20, y - 1, 91);
						g.PopMatrix();
						string[] nameParts = StringUtil.Split(item.GetName(), "|");
						int px = r[3] + 20 + 16;
						int w = g.StringWidth(nameParts[0]);
						g.DrawString(LF(",+40,"), nameParts[0] + " " + item.GetProvisionValue(0) + nameParts[1], px, y, Graphics.LEFT);
						int[] date = apdat_.GetCalendar((long)set.PurchaseTime, false);
						// Calendar elements 0 to 2 are printed as a slash-separated date, with the
						// last two zero-padded to two digits.
						g.DrawString("" + date[0] + "/" + Format(date[1], 2, '0') + "/" + Format(date[2], 2, '0'), r[7] - 10, y, Graphics.RIGHT);
					} else {
						apdat_.DrawIcon(g, r[3] + 20 - 2, y - 2, prod, false, false);
						g.DrawString(prod.name_, r[3] + 20 + 16, y, Graphics.LEFT);
						int[] date = apdat_.GetCalendar((long)set.PurchaseTime, false);
						g.DrawString("" + date[0] + "/" + Format(date[1], 2, '0') + "/" + Format(date[2], 2, '0'), r[7] - 10, y, Graphics.RIGHT);
					}
				} else {
					// Reads from the end of the log so row 0 is the most recent record.
					system.coin.ui.CoinLogRecord record = logCoin[logCoin.Count - 1 - i];
					int col = Graphics.GetColorOfRGB(30, 30, 30);
					col = select_ == i ? AppData.COLOR_SELECT_TEXT : col;
					// Records whose balance dropped are drawn red, even when selected.
					if ((int)record.Before > (int)record.After) {
						col = Graphics.GetColorOfRGB(255, 0, 0);
					}
					g.SetColor(col);
					int[] date = apdat_.GetCalendar((long)record.Time, false);
					// Records matching today's first three calendar fields show elements 4 and 5
					// joined by a colon. Other records show elements 1 and 2 joined by a slash.
					if (today[0] == date[0] && today[1] == date[1] && today[2] == date[2]) {
						g.DrawString(Format(date[4], 2) + ":" + Format(date[5], 2, '0'), x, y);
					} else {
						g.DrawString(Format(date[1], 2) + "/" + Format(date[2], 2, '0'), x, y);
					}
					g.DrawText(system.coin.MyCoin.LOGTYPENAMES[record.Type], x + 40, y, 65, 0);
					int medalX = r[7] - 80;
					g.PushMatrix(Matrix.Scale(0.5f, 0.5f, 0f, 0f));
					apdat_.resCom_.DrawSeb(g, medalX - 4, y - 2, 91, 1);
					g.PopMatrix();
					g.DrawText(LT("<0>⇒<1>", record.Before + "\t" + record.After), medalX + 14, y, 57, 0);
				}
				if (select_ == i) {
					apdat_.resCom_.seb[1].Draw(g, x - 10, y + 6, apdat_.resCom_.img, -1);
				}
				y = y + 18;
			}
			// The footer describes the selected set, so select_ must be a valid index into ary1_
			// whenever it is non-empty.
			y = GetBoxFooterY(r[8]);
			if (page_ == 0) {
				if (ary1_.Size() == 0) {
					g.SetColor(60, 100, 200);
					g.DrawString(LT("メダルの購入履歴はありません"), 120, y, Graphics.HCENTER);
				} else {
					system.coin.ui.CoinSet set = (system.coin.ui.CoinSet)ary1_.ElementAt(select_);
					system.billing.ui.BillingItem item = billing.GetItem(set.ItemId);
					if (set.Expiration == true) {
						// 期限切れ
						g.SetColor(30, 30, 30);
						g.DrawString(LT("期限切れ"), x, y);
					} else {
						if ((int)set.Num > 0) {
							g.SetColor(30, 30, 30);
							g.DrawString(LT("残り <0>枚", (long)set.Num), x, y);
						} else {
							// 使用済み
							g.SetColor(30, 30, 30);
							g.DrawString(LT("使用済み"), x, y);
						}
					}
					// Remaining validity is shown only while days remain and the set still has
					// coins.
					if (set.RemainDays > 0 && (int)set.Num > 0) {
						g.SetColor(30, 30, 30);
						g.DrawString(LT("有効期間 <0>日", "" + set.RemainDays), r[7] - 10, y, Graphics.RIGHT);
					}
				}
			} else {
				// The log page footer shows the current paid and free coin totals instead of set
				// details.
				int payCoin = coin.GetPayCoin();
				g.SetColor(60, 100, 200);
				g.DrawString(LF(",-20"), LT("有償"), r[9] + 15, y);
				g.SetColor(30, 30, 30);
				g.DrawString(LF(",+5"), LT("", (long)payCoin), 105, y, Graphics.RIGHT);
				int freeCoin = coin.GetFreeCoin();
				g.SetColor(60, 100, 200);
				g.DrawString(LF(",-5"), LT("無償"), 135, y);
				g.SetColor(30, 30, 30);
				g.DrawString(LF(",+20"), LT("", (long)freeCoin), r[7] - 15, y, Graphics.RIGHT);
			}
		}

		void TYPE_KIYAKU_Draw(Graphics g) {
			// The caption position and the blend alpha both come from frame_ via Graph.Easing, so
			// the panel moves and fades in over the first frames.
			int captionY = 33 + Graph.Easing(10, 0, 10, frame_, 0);
			int alpha = Graph.Easing(10, 255, 10, frame_, 80);
			g.SetRenderMode(1, alpha, 255 - alpha);
			int[] caption = FillCaption4(g, 6, captionY, 228, 144, Graphics.GetColorOfRGB(133, 133, 209), Graphics.GetColorOfRGB(133, 133, 209), Graphics.GetColorOfRGB(152, 152, 252), Graphics.GetColorOfRGB(152, 152, 252));
			g.SetColor(255, 255, 255);
			g.DrawString(LT("ゲームの前に…"),caption[0] + caption[2] / 2, caption[1] + 15, Graphics.HCENTER);
			g.DrawString(LT("利用規約を読んで同意してね。"), caption[0] + caption[2] / 2, caption[1] + 35, Graphics.HCENTER);
			int[] area = FillCaption(g, caption[0] + (caption[2] - 146) / 2, caption[1] + 58, 146, 22, Graphics.GetColorOfRGB(54, 54, 212));
			AppData.FillGradientRect(g, area[0] + 1, area[1] + 1, area[2] - 2, area[3] - 2, Graphics.GetColorOfRGB(199, 199, 248), Graphics.GetColorOfRGB(143, 143, 241), 0);
			TextLayout.Draw(g, LT("確認する"), area[0], area[1], area[2], area[3], Graphics.GetColorOfRGB(255, 255, 255), 0, Graphics.HCENTER | Graphics.VCENTER);
			// The two buttons register VALUE_SELECT | 100 and VALUE_SELECT | 101, so touch input
			// can tell the confirm button from the agree-and-start button.
			GameView.AddTouch(g, 52, area[0], area[1], area[2], area[3], VALUE_SELECT | 100, bririlin.unity.surface.TouchOption.Create(2048).Margin(0, 0, 0, 0));
			area = FillCaption(g, caption[0] + caption[2] / 2-52, caption[1] + 58 + 31, 105, 42, Graphics.GetColorOfRGB(115, 115, 115));
			AppData.FillGradientRect(g, area[0] + 1, area[1] + 1, area[2] - 2, area[3] - 2, Graphics.GetColorOfRGB(178, 206, 255), Graphics.GetColorOfRGB(93, 152, 255), 0);
			g.SetColor(255, 255, 255);
			g.DrawStringBold(LT("同意してスタート"), area[0] + area[2] / 2, area[1] + area[3] / 2, Graphics.GetColorOfRGB(1, 43, 113), Graphics.HCENTER | Graphics.VCENTER);
			GameView.AddTouch(g, 52, area[0], area[1], area[2], area[3], VALUE_SELECT | 101, bririlin.unity.surface.TouchOption.Create(2048).Margin(0, 0, 0, 0));
			// Resets the blend mode so that later drawing is not faded.
			g.SetRenderMode(0, 255, 0);
		}

		void TYPE_RECEIVED_MARKET_Draw(Graphics g) {
			int[] win = DrawWindow(g, 214, 118, BririlinText.LT("報告"), 6, 4, 7, 4);
			apdat_.resBilling_.DrawSeb(g, win[9] + 4, win[6] + 6, 5, 0);
			int maxIn = 20;
			int x = win[9] + 46;
			int y = win[6] + 70;
			int fr = 0;
			// The owner or fallback animation holds frame 0 until frame_ reaches 20, then plays.
			if (frame_ >= maxIn) {
				fr = frame_;
			}
			if (apdat_.owner_ != null) {
				apdat_.DrawOwner(g, x, y, 28, apdat_.GetBodyFrame(28, fr), apdat_.owner_);
			} else {
				int frameCount = apdat_.resBilling_.seb[6].GetMaxFrame();
				apdat_.resBilling_.seb[6].DrawFrame(g, x, y, apdat_.resBilling_.img, fr % frameCount, -1);
			}
			x = win[9] + 14 + 10;
			y = win[6] + 15;
			// Icon choice: data_ first, then the applied billing task's product (a medal for
			// category 3), otherwise a plain medal.
			if (data_ != null) {
				apdat_.DrawIcon(g, x, y, data_, 0);
			} else if (applyTask_ != null && applyTask_.item_ != null) {
				data.ItemData item = apdat_.SearchProductItem(applyTask_.item_.productId_);
				if (item.category_ == 3) {
					apdat_.DrawMedal(g, x, y, (float)0.5);
				} else {
					apdat_.DrawIcon(g, x, y, item, false, false);
				}
			} else {
				apdat_.DrawMedal(g, x, y, (float)0.5);
			}
			apdat_.resBilling_.DrawSeb(g, x + 20, y + 3, 8);
			// During frames 4 to 19, sprite 9 steps one frame every 4 ticks (frames 0 to 3), and
			// sound 16 plays once at frame 4.
			if (frame_ >= 4 && frame_ < 20) {
				fr = (frame_ - 4) / 4;
				apdat_.resBilling_.DrawSeb(g, x + 8, y + 8, 9, fr);
				if (frame_ == 4) {
					apdat_.PlaySe(16);
				}
			}
			int ox = 0;
			y = win[6] + 50 - 25;
			g.SetColor(0, 128, 255);
			// The name slides in from 80 px left over the first 10 frames. The clip keeps it
			// inside a 100×16 box.
			if (frame_ < 10) {
				ox = Graph.Easing(-80, 0, 10, frame_, -80);
			}
			g.SetClip(117, y, 100, 16);
			// Other form types reuse this screen and show itemData_[2]'s name with the value1_
			// count.
			if (type_ == TYPE_RECEIVED_MARKET) {
				if(data_ != null) {
					string name = data_.GetName();
					// Counts above 1 are appended. Type 4 items format the count with their own
					// number text.
					if(data_.opt_[0] > 1) {
						if(data_.type_ == 4) {
							name = name + data_.Get<data.ItemData>().GetNumText(data_.opt_[0]);
						} else {
							name = name + LT("<0>個", (long)data_.opt_[0]);
						}
					}
					g.DrawString(name, 167 + ox, y, Graphics.HCENTER);
				}
				else {
					string[] nameParts = StringUtil.Split(SecureString.ToString(applyTask_.name_), "|");
					// Names without "|" are drawn as is. Otherwise the provision value is inserted
					// between the two parts.
					if(nameParts.Length == 1)
						g.DrawString(nameParts[0], 167 + ox, y, Graphics.HCENTER);
					else {
						g.DrawString(BririlinText.LT(nameParts[0]) + applyTask_.provisionValueI_ + BririlinText.LT(nameParts[1]), 167 + ox, y, Graphics.HCENTER);
					}
					if(Jp()) {
						// From frame 10, when the free portion is positive, a balloon splits paid
						// and free amounts. The clip is cleared first so the balloon is not cut
						// off.
						if(applyTask_.GetProvisionValue(1) > 0 && frame_ >= 10) {
							g.ClearClip();
							Balloon balloon = new Balloon("有償 "+applyTask_.GetProvisionValue(0)+"枚 + 無償 "+applyTask_.GetProvisionValue(1)+"枚",Graphics.GetColorOfRGB(60, 100, 200));
							balloon.Draw(g, 167 + ox, y - 7);
						}
					}
				}
			} else {
				g.DrawString(apdat_.itemData_[2].name_ + value1_ + BririlinText.LT("枚"), 167 + ox, y, Graphics.HCENTER);
			}
			g.ClearClip();
			int plusHeight = 0;
			int maxHeight = 30;
			// The message appears from frame 25, chosen by provision type.
			if (frame_ >= 25) {
				string text = BririlinText.LT("アイテムが無事に\n届きました");
				if(applyTask_ != null && applyTask_.item_ != null) {
					string type = SecureString.ToString(applyTask_.provisionType_);
					int num = applyTask_.provisionValueI_.Get();
					if (type.Equals("bonus")) {
						// The bonus text adds 400 to the provision value, so 100 is shown as 500.
						text = BririlinText.LT("メダル<0>枚が\n無事に届きました", num + 400);
					}
					if (type.Equals("pack")) {
						data.ItemData item = apdat_.SearchProductItem(applyTask_.item_.productId_);
						DataPack[] gift = item.GetBillingGift();
						if (gift.Length == 0) {
							text = BririlinText.LT("", num);
						} else {
							DataPack pack = gift[0];
							string presentName = pack.GetName();
							if(pack.num_ > 1) {
								presentName = presentName + pack.Get<data.ItemData>().GetNumText(pack.num_);
							}
							// "@" in the template is replaced by the first gift's icon id. The
							// taller box (44) and plusHeight of 14 also delay the continue icon.
							text = BririlinText.LT(Replace(LT("<pic=medal>メダル<0>枚\n<pic=icon,@><1>\n無事に届きました"), "@", "" + pack.Get<data.ItemData>().GetIcon()), (num)+"\t"+ presentName);
							maxHeight = 44;
							plusHeight = 14;
						}
					}
				}
				// In mode_ 1 this screen always shows the push-notification bonus text, overriding
				// the texts chosen above.
				if(type_ == TYPE_RECEIVED_MARKET && mode_ == 1) {
					text = BririlinText.LT("ﾌﾟｯｼｭ通知により\nﾎﾞｰﾅｽが届きました");
				}
				// Vertically centres the taller box. With maxHeight 44, y is win[6] + 43.
				y = win[6] + 50 - (maxHeight-30)/2;
				// The clip grows 1 px per frame after frame 25, revealing the text top-down, and
				// is limited to the space above the screen bottom.
				int revealHeight = frame_ - 25;
				if (revealHeight > view_.GetGameHeight() - y) {
					revealHeight = view_.GetGameHeight() - y;
				}
				g.SetClip(0, y, view_.GetGameWidth(), revealHeight);
				TextLayout.Draw(g, text, win[9] + 102 - 4, y, 100, maxHeight, Graphics.GetColorOfRGB(150, 55, 55), 4, Graphics.LEFT);
				g.ClearClip();
				// The extra note box is shown only in mode_ 1 when TapjoyForm.AlreadyTapjoyForm(3)
				// holds.
				if (type_ == TYPE_RECEIVED_MARKET && mode_ == 1 && system.form.TapjoyForm.AlreadyTapjoyForm(3)) {
					g.PushFont(10);
					int py = win[8] + 12;
					int px = win[9];
					int boxWidth = win[7] - win[9];
					apdat_.DrawRirekiBox(g, px, py, boxWidth);
					g.SetColor(0, 0, 0);
					g.DrawString(LT("この後、動画広告が表示されるよ"), px + boxWidth / 2, py + 7, Graphics.HCENTER);
					g.PopFont();
				}
			}
			// The continue icon appears at frame 50, or at frame 64 when a gift line was added.
			if(frame_ >= 50 + plusHeight) {
				apdat_.resCom_.seb[4].Draw(g, win[1] - 17, win[2] - 14, apdat_.resCom_.img, -1);
			}
			GameView.AddTouch(2);
		}
	}
}
