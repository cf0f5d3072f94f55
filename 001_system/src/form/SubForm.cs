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

		void TYPE_DEVELOPED_MACHINE_Draw(bririlin.unity.ui.Graphics g) {
			if(!apdat_.IsTopForm(this)) return;
			Group gr = apdat_.groups_[this.arg1_];
			Car car = gr.car_;
			data.CarData cd = car.GetData();
			string header = MyFormBase.LT("マシンの開発結果");
			int h = h = 190;
			int[] d = this.DrawWindow(g, 203, h, header, 8, 8, 8, 4);
			int eventIdx = eventIds_[this.page_];
			resEvents_[eventIdx].seb[0].DrawFrame(g, (float)d[9] + 4, (float)d[6] + 4, resEvents_[eventIdx].img, 0, -1);
			int y = d[6] + 4 + 79;
			int fr = 0;
			if (this.select_ >= this.list1_.Length && list3_[0] > list3_[1]) {
				fr = this.frame_;
			}
			resEvents_[eventIdx].DrawSeb(g, (float)120, y - 39, 1);
			apdat_.DrawCar(g, (float)120, y - 39 + 24, new PaintCar(car, 4, 0, 0, 0), 0, -1);
			if (gr.GetMemberNum() == 0) {
				int motion = 2;
				if (this.select_ >= this.list1_.Length && list3_[0] < list3_[1]) {
					motion = 4;
				}
				resEvents_[eventIdx].DrawSeb(g, (float)60, y - 1, motion, frame_ % resEvents_[eventIdx].seb[motion].GetMaxFrame());
				resEvents_[eventIdx].DrawSeb(g, (float)180, y - 1, motion, frame_ % resEvents_[eventIdx].seb[motion].GetMaxFrame());
			} else {
				int n = gr.GetMemberNum();
				int k = 0;
				if (gr.driver_ == -1) {
					k = 1;
				}
				int[] loc = new int[] { 23, -47, 47, -62, 62, -77, 77 };
				for (int i = 0; i < n; i++) {
					int chIdx = -1;
					int lcy = y - 1;
					if (gr.driver_ == -1) {
						chIdx = ((java.lang.JInteger)gr.mechanic_.ElementAt(i)).IntValue();
					} else if (i == 0) {
						chIdx = gr.driver_;
						lcy = lcy - 5;
					} else {
						chIdx = ((java.lang.JInteger)gr.mechanic_.ElementAt(i - 1)).IntValue();
					}
					int j = k + i;
					int body = 3;
					if (this.select_ >= this.list1_.Length && list3_[0] < list3_[1]) {
						body = 4;
					}
					fr = this.frame_ + AppData.BODY_PARAMS[body][1] - 4;
					apdat_.DrawChara(g, 120 + loc[j], lcy, body, apdat_.GetBodyFrame(body, fr), apdat_.characters_[chIdx], 0, -1);
				}
			}
			int py = y + 6;
			py--;
			int[] comps = new int[] { 1, 2, 3 };
			for (int i = -1; i < comps.Length; i++) {
				g.SetColor(Graphics.GetColorOfRGB(153, 153, 153));
				if (i != -1) {
					g.DrawRect((float)32, py, 36, 16);
				}
				g.DrawRect((float)68, py, 37, 16);
				g.DrawRect((float)105, py, 103, 16);
				py = py + 3;
				if (i == -1) {
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.PushFont(10);
					g.DrawString(MyFormBase.LT("設計"), (float)88, py, 2);
					g.PopFont();
					g.DrawString(MyFormBase.LT("開発結果"), (float)158, py, 2);
				} else {
					int d0 = comps[i];
					g.PushFont(11);
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(data.CarData.SPECKNAMES[d0], (float)52, py, 2);
					g.PopFont();
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString((long)list5_[d0], 100, py, 4);
					int ix = 140;
					apdat_.DrawNumImage(g, 23, (long)list1_[i], (float)ix, py + 1, 0, 4);
					if (cd.highRecord_[i] > 0 && cd.highRecord_[i] < list1_[i]) {
						apdat_.resCom_.DrawSeb(g, (float)201, py + 2, 64);
					}
					if (i < this.select_) {
						int value = list1_[i] - list5_[d0];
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
							g.DrawString("+" + value, (float)(ix + 5), py);
							apdat_.resCom_.DrawSeb(g, (float)(ix + (int)35 + 5), py - 1 + (float)Graph.Easing(3, 0, 5, list2_[i], 80), 51, 0);
						}
						else if (value < 0) {
							g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
							g.DrawString("" + value, (float)(ix + 5), py);
							apdat_.resCom_.DrawSeb(g, (float)(ix + (int)35), py - 1 - Graph.Easing(3, 0, 5, list2_[i], 80), 51, 1);
						}
						list2_[i]++;
					}
				}
				py = py + 13;
			}
			if (this.select_ >= this.list1_.Length) {
				apdat_.resCom_.seb[4].Draw(g, (float)203, d[8] + (float)3, apdat_.resCom_.img, -1);
			}
			GameView.AddTouch(4);
		}

		void TYPE_MARKET_RIREKI_Draw(bririlin.unity.ui.Graphics g) {
			string title = this.page_ == 0 ? MyFormBase.LT("メダルの購入履歴") : MyFormBase.LT("メダルの増減状況");
			int[] r = this.DrawWindow(g, 218, 197, BririlinText.LT(title), 9, 24, 21, 4, this.page_, 2, 0, 0);
			int x = r[9] + 10;
			int y = this.GetBoxHeaderY(r[6]);
			g.SetColor(60, 100, 200);
			List<system.coin.ui.CoinLogRecord> logCoin = system.coin.MyCoin.GetInstance().GetLog();
			int iNumLog = 0;
			if (this.page_ == 0) {
				g.SetColor(60, 100, 200);
				g.DrawString(MyFormBase.LT("合計"), r[9] + 10, y);
				g.SetColor(30, 30, 30);
				if (MyFormBase.Jp()) {
					g.DrawString(MyFormBase.LT("<0>枚", "" + this.value1_ + "\t" + this.value2_), r[9] + 40, y);
				} else {
					g.DrawString((long)this.value1_, r[9] + 40, y);
				}
				g.SetColor(60, 100, 200);
				g.DrawString(BririlinText.LT("購入日"), r[7] - 10, y, 4);
				iNumLog = this.ary1_.Size();
			} else {
				g.SetColor(60, 100, 200);
				g.DrawString(MyFormBase.LT("直近のﾒﾀﾞﾙの取得・使用履歴"), 120, y, 2);
				iNumLog = AppData.ClampMax(logCoin.Count, 100);
			}
			this.DrawScroll(g, r, iNumLog, 7, 0, 131072);
			int scrollTop = r[6] + 7 + 2;
			system.billing.MyBilling billing = system.billing.MyBilling.GetInstance();
			system.coin.MyCoin coin = system.coin.MyCoin.GetInstance();
			int[] cal = main.Util.ArrayCopy(this.apdat_.GetCalendar(null, false));
			y = scrollTop;
			for (int i = this.scrollValue_; i < this.scrollValue_ + 7 && i < iNumLog; i++) {
				if (this.select_ == i) {
					g.SetColor(AppData.COLOR_SELECT_BG);
					g.FillRect(x - 1, y - 1, r[7] - 10 - x + 2, 14);
				}
				GameView.AddTouch(g, 11, x - 1, y - 1, r[7] - 10 - x + 2, 14, 131072 | i);
				if (this.page_ == 0) {
					system.coin.ui.CoinSet set = (system.coin.ui.CoinSet)this.ary1_.ElementAt(i);
					system.billing.ui.BillingItem item = billing.GetItem(set.ItemId);
					data.ItemData prod = this.apdat_.SearchProductItem(item.productId_);
					int col = (set.Expiration == true || (int)set.Num <= 0) ? Graphics.GetColorOfRGB(128, 128, 128) : Graphics.GetColorOfRGB(30, 30, 30);
					col = this.select_ == i ? AppData.COLOR_SELECT_TEXT : col;
					g.SetColor(col);
					if (prod.category_ == 3) {
						g.PushMatrix(Matrix.Scale(0.8f, 0.8f, 0f, 0f));
						this.apdat_.resCom_.DrawSeb(g, (float)r[3] + 20, (float)y - 1, 91);
						g.PopMatrix();
						string[] ams = StringUtil.Split(item.GetName(), "|");
						int px = r[3] + 20 + 16;
						int w = g.StringWidth(ams[0]);
						g.DrawString(LF(",+40,"), ams[0] + " " + item.GetProvisionValue(0) + ams[1], px, y, 1);
						int[] cal2 = this.apdat_.GetCalendar((long)set.PurchaseTime, false);
						g.DrawString("" + cal2[0] + "/" + MyFormBase.Format(cal2[1], 2, '0') + "/" + MyFormBase.Format(cal2[2], 2, '0'), r[7] - 10, y, 4);
					} else {
						this.apdat_.DrawIcon(g, (float)r[3] + 20 - 2, (float)y - 2, prod, false, false);
						g.DrawString(prod.name_, r[3] + 20 + 16, y, 1);
						int[] cal2 = this.apdat_.GetCalendar((long)set.PurchaseTime, false);
						g.DrawString("" + cal2[0] + "/" + MyFormBase.Format(cal2[1], 2, '0') + "/" + MyFormBase.Format(cal2[2], 2, '0'), r[7] - 10, y, 4);
					}
				} else {
					system.coin.ui.CoinLogRecord set = (system.coin.ui.CoinLogRecord)logCoin[logCoin.Count - 1 - i];
					int col = Graphics.GetColorOfRGB(30, 30, 30);
					col = this.select_ == i ? AppData.COLOR_SELECT_TEXT : col;
					if ((int)set.Before > (int)set.After) {
						col = Graphics.GetColorOfRGB(255, 0, 0);
					}
					g.SetColor(col);
					int[] cal2 = this.apdat_.GetCalendar((long)set.Time, false);
					if (cal[0] == cal2[0] && cal[1] == cal2[1] && cal[2] == cal2[2]) {
						g.DrawString(MyFormBase.Format(cal2[4], 2) + ":" + MyFormBase.Format(cal2[5], 2, '0'), x, y);
					} else {
						g.DrawString(MyFormBase.Format(cal2[1], 2) + "/" + MyFormBase.Format(cal2[2], 2, '0'), x, y);
					}
					g.DrawText(system.coin.MyCoin.LOGTYPENAMES[set.Type], x + 40, y, 65, 0);
					int xx = r[7] - 80;
					g.PushMatrix(Matrix.Scale(0.5f, 0.5f, 0f, 0f));
					this.apdat_.resCom_.DrawSeb(g, (float)xx - 4, (float)y - 2, 91, 1);
					g.PopMatrix();
					g.DrawText(MyFormBase.LT("<0>⇒<1>", set.Before + "\t" + set.After), xx + 14, y, 57, 0);
				}
				if (select_ == i) {
					this.apdat_.resCom_.seb[1].Draw(g, (float)x - 10, (float)y + 6, apdat_.resCom_.img, -1);
				}
				y = y + 18;
			}
			int footery = this.GetBoxFooterY(r[8]);
			y = footery;
			if (this.page_ == 0) {
				if (this.ary1_.Size() == 0) {
					g.SetColor(60, 100, 200);
					g.DrawString(MyFormBase.LT("メダルの購入履歴はありません"), (float)120, (float)y, 2);
				} else {
					system.coin.ui.CoinSet set = (system.coin.ui.CoinSet)this.ary1_.ElementAt(this.select_);
					system.billing.ui.BillingItem item = billing.GetItem(set.ItemId);
					if (set.Expiration == true) {
						// 期限切れ
						g.SetColor(30, 30, 30);
						g.DrawString(MyFormBase.LT("期限切れ"), x, y);
					} else {
						if ((int)set.Num > 0) {
							g.SetColor(30, 30, 30);
							g.DrawString(MyFormBase.LT("残り <0>枚", (long)set.Num), x, y);
						} else {
							// 使用済み
							g.SetColor(30, 30, 30);
							g.DrawString(MyFormBase.LT("使用済み"), x, y);
						}
					}
					if ((long)set.RemainDays > 0 && (int)set.Num > 0) {
						g.SetColor(30, 30, 30);
						g.DrawString(MyFormBase.LT("有効期間 <0>日", "" + set.RemainDays), r[7] - 10, y, 4);
					}
				}
			} else {
				int payCoin = coin.GetPayCoin();
				g.SetColor(60, 100, 200);
				g.DrawString(LF(",-20"), MyFormBase.LT("有償"), r[9] + 15, y);
				g.SetColor(30, 30, 30);
				g.DrawString(LF(",+5"), MyFormBase.LT("", (long)payCoin), 105, y, 4);
				int freeCoin = coin.GetFreeCoin();
				g.SetColor(60, 100, 200);
				g.DrawString(LF(",-5"), MyFormBase.LT("無償"), 135, y);
				g.SetColor(30, 30, 30);
				g.DrawString(LF(",+20"), MyFormBase.LT("", (long)freeCoin), r[7] - 15, y, 4);
			}
		}

		void TYPE_KIYAKU_Draw(bririlin.unity.ui.Graphics g) {
			int captionY = 33 + Graph.Easing(10, 0, 10, frame_, 0);
			int alpha = Graph.Easing(10, 255, 10, frame_, 80);
			g.SetRenderMode(1, alpha, 255 - alpha);
			int[] caption = FillCaption4(g, 6, captionY, 228, 144, Graphics.GetColorOfRGB(133, 133, 209), Graphics.GetColorOfRGB(133, 133, 209), Graphics.GetColorOfRGB(152, 152, 252), Graphics.GetColorOfRGB(152, 152, 252));
			g.SetColor(255, 255, 255);
			g.DrawString(MyFormBase.LT("ゲームの前に…"),caption[0] + caption[2] / 2, caption[1] + 15, 2);
			g.DrawString(MyFormBase.LT("利用規約を読んで同意してね。"), caption[0] + caption[2] / 2, caption[1] + 35, 2);
			int[] area = FillCaption(g, caption[0] + (caption[2] - 146) / 2, caption[1] + 58, 146, 22, Graphics.GetColorOfRGB(54, 54, 212));
			AppData.FillGradientRect(g, area[0] + 1, area[1] + 1, area[2] - 2, area[3] - 2, Graphics.GetColorOfRGB(199, 199, 248), Graphics.GetColorOfRGB(143, 143, 241), 0);
			TextLayout.Draw(g, MyFormBase.LT("確認する"), area[0], area[1], area[2], area[3], Graphics.GetColorOfRGB(255, 255, 255), 0, 34);
			GameView.AddTouch(g, 52, area[0], area[1], area[2], area[3], 131172, bririlin.unity.surface.TouchOption.Create(2048).Margin(0, 0, 0, 0));
			area = FillCaption(g, caption[0] + caption[2] / 2-52, caption[1] + 58 + 31, 105, 42, Graphics.GetColorOfRGB(115, 115, 115));
			AppData.FillGradientRect(g, area[0] + 1, area[1] + 1, area[2] - 2, area[3] - 2, Graphics.GetColorOfRGB(178, 206, 255), Graphics.GetColorOfRGB(93, 152, 255), 0);
			g.SetColor(255, 255, 255);
			g.DrawStringBold(MyFormBase.LT("同意してスタート"), area[0] + area[2] / 2, area[1] + area[3] / 2, Graphics.GetColorOfRGB(1, 43, 113), 34);
			GameView.AddTouch(g, 52, area[0], area[1], area[2], area[3], 131173, bririlin.unity.surface.TouchOption.Create(2048).Margin(0, 0, 0, 0));
			g.SetRenderMode(0, 255, 0);
		}

		void TYPE_RECEIVED_MARKET_Draw(bririlin.unity.ui.Graphics g) {
			int mx = 4;
			int[] d = this.DrawWindow(g, 214, 118, BririlinText.LT("報告"), 6, 4, 7, mx);
			apdat_.resBilling_.DrawSeb(g, (float)d[9] + 4, (float)d[6] + 6, 5, 0);
			int maxIn = 20;
			int x = d[9] + 46;
			int y = d[6] + 70;
			int fr = 0;
			if (this.frame_ >= maxIn) {
				fr = this.frame_;
			}
			if (apdat_.owner_ != null) {
				apdat_.DrawOwner(g, x, y, 28, apdat_.GetBodyFrame(28, fr), apdat_.owner_);
			} else {
				int n2 = apdat_.resBilling_.seb[6].GetMaxFrame();
				apdat_.resBilling_.seb[6].DrawFrame(g, x, y, apdat_.resBilling_.img, fr % n2, -1);
			}
			x = d[9] + 14 + 10;
			y = d[6] + 15;
			if (this.data_ != null) {
				apdat_.DrawIcon(g, x, y, this.data_, 0);
			} else if (this.applyTask_ != null && this.applyTask_.item_ != null) {
				data.ItemData item = apdat_.SearchProductItem(applyTask_.item_.productId_);
				if (item.category_ == 3) {
					apdat_.DrawMedal(g, x, y, (float)0.5);
				} else {
					apdat_.DrawIcon(g, x, y, item, false, false);
				}
			} else {
				apdat_.DrawMedal(g, x, y, (float)0.5);
			}
			apdat_.resBilling_.DrawSeb(g, (float)x + 20, (float)y + 3, 8);
			if (frame_ >= 4 && frame_ < 20) {
				fr = (frame_ - 4) / 4;
				apdat_.resBilling_.DrawSeb(g, (float)(x + 8), (float)(y + 8), 9, fr);
				if (frame_ == 4) {
					apdat_.PlaySe(16);
				}
			}
			int ox = 0;
			y = d[6] + TYPE_LEVELUP - 25;
			g.SetColor(0, 128, 255);
			if (this.frame_ < 10) {
				ox = Graph.Easing(-80, 0, 10, this.frame_, -80);
			}
			g.SetClip(117, y, 100, 16);
			if (this.type_ == TYPE_RECEIVED_MARKET) {
				if(data_ != null) {
					string name = data_.GetName();
					if(data_.opt_[0] > 1) {
						if(data_.type_ == 4) {
							name = name + data_.Get<data.ItemData>().GetNumText(data_.opt_[0]);
						} else {
							name = name + MyFormBase.LT("<0>個", (long)data_.opt_[0]);
						}
					}
					g.DrawString(name, TYPE_CHINDON + ox, y, 2);
				}
				else {
					string[] ams = StringUtil.Split(SecureString.ToString(applyTask_.name_), "|");
					if(ams.Length == 1)
						g.DrawString(ams[0], TYPE_CHINDON + ox, y, 2);
					else {
						g.DrawString(BririlinText.LT(ams[0]) + applyTask_.provisionValueI_ + BririlinText.LT(ams[1]), TYPE_CHINDON + ox, y, 2);
					}
					if(MyFormBase.Jp()) {
						if(applyTask_.GetProvisionValue(1) > 0 && frame_ >= 10) {
							g.ClearClip();
							bririlin.unity.ui.Balloon ovl = new bririlin.unity.ui.Balloon("有償 "+applyTask_.GetProvisionValue(0)+"枚 + 無償 "+applyTask_.GetProvisionValue(1)+"枚",Graphics.GetColorOfRGB(60, 100, 200));
							ovl.Draw(g, TYPE_CHINDON + ox, y - 7);
						}
					}
				}
			} else {
				g.DrawString(apdat_.itemData_[2].name_ + value1_ + BririlinText.LT("枚"), TYPE_CHINDON + ox, y, 2);
			}
			g.ClearClip();
			int plusHeight = 0;
			int maxHeight = 30;
			if (this.frame_ >= 25) {
				string text = BririlinText.LT("アイテムが無事に\n届きました");
				if(applyTask_ != null && applyTask_.item_ != null) {
					string type = SecureString.ToString(applyTask_.provisionType_);
					int num = applyTask_.provisionValueI_.Get();
					if (type.Equals("bonus")) {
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
							text = BririlinText.LT(MyFormBase.Replace(MyFormBase.LT("<pic=medal>メダル<0>枚\n<pic=icon,@><1>\n無事に届きました"), "@", "" + pack.Get<data.ItemData>().GetIcon()), (num)+"\t"+ presentName);
							maxHeight = 44;
							plusHeight = 14;
						}
					}
				}
				if(this.type_ == TYPE_RECEIVED_MARKET && this.mode_ == 1) {
					text = BririlinText.LT("ﾌﾟｯｼｭ通知により\nﾎﾞｰﾅｽが届きました");
				}
				y = d[6] + TYPE_LEVELUP - (maxHeight-30)/2;
				int ny = this.frame_ - 25;
				if (ny > view_.GetGameHeight() - y) {
					ny = view_.GetGameHeight() - y;
				}
				g.SetClip(0, y, view_.GetGameWidth(), ny);
				TextLayout.Draw(g, text, d[9] + 102 - 4, y, 100, maxHeight, Graphics.GetColorOfRGB(TYPE_SALE_CAR, 55, 55), 4, 1);
				g.ClearClip();
				if (this.type_ == TYPE_RECEIVED_MARKET && this.mode_ == 1 && system.form.TapjoyForm.AlreadyTapjoyForm(3)) {
					g.PushFont(10);
					int py = d[8] + 12;
					int px = d[9];
					int w0 = d[7] - d[9];
					this.apdat_.DrawRirekiBox(g, px, py, w0);
					g.SetColor(0, 0, 0);
					g.DrawString(MyFormBase.LT("この後、動画広告が表示されるよ"), px + (int)w0 / 2, py + 7, 2);
					g.PopFont();
				}
			}
			if(this.frame_ >= 50 + plusHeight) {
				this.apdat_.resCom_.seb[4].Draw(g, (float)d[1] - 17, (float)d[2] - 14, this.apdat_.resCom_.img, -1);
			}
			GameView.AddTouch(2);
		}
	}
}
