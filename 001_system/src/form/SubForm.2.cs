using System.Text;

namespace form {
    public partial class SubForm : MyFormBase, java.lang.JRunnable {
        private void TYPE_CAR_SHOP_Draw(bririlin.unity.ui.Graphics g) {
            string a = string.Empty;
            if (this.type_ == 92) {
                a = form.MyFormBase.LT("\u30ab\u30fc\u30b7\u30e7\u30c3\u30d7");
            }
            if (this.type_ == 93) {
                a = form.MyFormBase.LT("\u30a2\u30a4\u30c6\u30e0\u30b7\u30e7\u30c3\u30d7");
            }
            if (this.type_ == 94) {
                a = form.MyFormBase.LT("\u304a\u5b9d\u30b7\u30e7\u30c3\u30d7");
            }
            if (this.type_ == 95) {
                a = form.MyFormBase.LT("\u8cb7\u53d6");
            }
            // The window height shrinks by 20 px for each row that `dataTable_[0]` leaves unused.
            // For example, with `scrollMax_` 10 and 7 entries the height is 217 - 3*20 = 157. The
            // height comes from page 0, not the current page, so it stays fixed while the page
            // changes.
            int b = 217;
            if (this.arg1_ != 0) {
                b -= (this.scrollMax_ - this.dataTable_[0].List.Count) * 20;
            }
            if (this.type_ == 94) {
                // This title style is set only around the `DrawWindow` call for type 94 and is
                // reset to 0 right after, so other windows keep the default title.
                apdat_.SetWindowTitle(1);
            }
            int[] c = this.DrawWindow(g, 218, b, a, 8, 32, 21, 4);
            if (this.type_ == 94) {
                apdat_.SetWindowTitle(0);
            }
            System.Collections.Generic.List<game.DataPack> e = this.dataTable_[this.page_].List;
            // In the buy-back shop (type 95) `h` is false, so viewing a row neither marks it read
            // nor shows its new mark.
            bool h = !(this.type_ == 95);
            int i = c[9] + 10;
            int j = this.GetBoxHeaderY(c[6]);
            g.PushImageClip((float)(c[3] - 1), (float)(c[0] + 1), (float)(c[4] + 2), (float)(c[6] - c[0] - 1));
            apdat_.resCom_.DrawSeb(g, c[3] - 1, c[0] + 1, 111, ((this.type_ == 94) ? 1 : 0));
            g.PopImageClip();
            g.PushClip((float)(c[3] - 1), (float)(c[0] + 1), (float)(c[4] + 2), (float)(c[6] - c[0] - 1));
            this.swipeBox_.Draw(g, c[3], c[0], c[4], c[6] - c[0], null);
            g.PopClip();
            this.DrawSwipeScroll(g, c, this.swipeBox_);
            this.DrawScroll(g, c, e.Count, this.scrollMax_, 0, 131072);
            int m;
            // `n` is the widest price in digits, never below 1. It is taken over every entry on
            // the page, not just the visible rows, so the price icons keep one alignment while
            // scrolling. For example, a highest price of 12345 gives `n` = 5 and moves the icon 40
            // px left of the number's right edge.
            int n = 1;
            for (int o = 0; o < e.Count; o++) {
                game.DataPack p = e[o];
                int r = 0;
                int s = 0;
                this.GetPrice(p, out s, out r);
                if (r > 0 && n < main.Util.GetNumFigures(r)) {
                    n = main.Util.GetNumFigures(r);
                }
                if (s > 0 && n < main.Util.GetNumFigures(s)) {
                    n = main.Util.GetNumFigures(s);
                }
            }
            j = c[6] + 8;
            // Only `scrollMax_` rows are drawn, starting at `scrollValue_`. The loop stops early
            // when the list runs out.
            for (int t = this.scrollValue_; t < this.scrollValue_ + this.scrollMax_; t++) {
                if (t >= e.Count) {
                    break;
                }
                game.DataPack u = e[t];
                bool v = this.select_ == t;
                int w = c[7] - 10;
                int y = (v ? main.AppData.COLOR_SELECT_TEXT : bririlin.unity.ui.Graphics.GetColorOfRGB(30, 30, 30));
                if (v) {
                    m = i + 20;
                    g.SetColor(main.AppData.COLOR_SELECT_BG);
                    g.FillRect((float)(m - 1), (float)(j - 1), (float)(w - m + 2), 14f);
                }
                bool z = true;
                // A type 6 entry whose value is 0 gets no touch option. Every other row gets
                // option 16.
                if (u.type_ == 6 && u.Get<int>() == 0) {
                    z = false;
                }
                // The row index is OR'ed into 131072, the same flag passed to `DrawScroll`, so a
                // touch can be mapped back to its row.
                surface.GameView.AddTouch(g, 11, i + 20 - 1, j - 1, w - (i + 20) + 2, 14, 131072 | t, (z ? bririlin.unity.surface.TouchOption.Create(16) : null));
                long @as = 0L;
                int ax = 0;
                int ay = 0;
                bool bg = false;
                @as = this.GetPrice(u, out ay, out ax);
                system.billing.ui.BillingItem bh = null;
                g.PushFont(10);
                @as = this.GetPrice(u, out ay, out ax);
                bool bw = false;
                if (u.type_ == 6 && u.Get<int>() == 0) {
                    apdat_.resGame_.DrawSeb(g, (float)(i - 4), (float)(j - 1), 80);
                    g.SetColor(y);
                    g.DrawString(form.MyFormBase.LT("\u6301\u3061\u7269\u306e\u58f2\u5374"), (float)(i + 20), (float)j);
                    g.DrawString(form.MyFormBase.LT("<0>/<1>\u500b", new StringBuilder().Append(apdat_.store_.GetTotal()).Append("\t").Append(apdat_.store_.GetMax()).ToString()), (float)(c[7] - 10), (float)j, 4);
                } else if (u.type_ == 6 && u.Get<int>() == 1) {
                    apdat_.resCom_.DrawSeb(g, (float)i, (float)(j - 1), 8, 65);
                    g.SetColor(y);
                    g.DrawString(form.MyFormBase.LT("\u5229\u7528\u898f\u7d04\u3092\u8aad\u3080"), (float)(i + 20), (float)j);
                } else if (u.type_ == 4) {
                    data.ItemData bx = u.Get<data.ItemData>();
                    if (bx.productId_ != -1) {
                        bh = system.billing.MyBilling.GetInstance().GetItem(bx.productId_);
                    }
                    g.PushClip(0f, (float)(j - 6), (float)view_.GetGameWidth(), 20f);
                    // Categories 6, 7 and 15 draw one, two or three icons at 75% scale, depending
                    // on the amount in `data_[0][0]`: below 50, below 100, or above. Category 7
                    // uses tighter spacing.
                    if (bx.category_ == 6 || bx.category_ == 7 || bx.category_ == 15) {
                        float by = 3.5f;
                        float cm = 1.5f;
                        if (bx.category_ == 7) {
                            by = 2.5f;
                            cm = 1f;
                        }
                        g.PushMatrix(bririlin.unity.ui.Matrix.ScaleTemporary(0.75f, 0.75f, 0f, 0f));
                        if (bx.data_[0][0] < 50) {
                            apdat_.DrawIcon(g, (float)(i + 2), (float)j, bx, false, false);
                        } else if (bx.data_[0][0] < 100) {
                            apdat_.DrawIcon(g, (float)i + 2 - by, (float)j, bx, false, false);
                            apdat_.DrawIcon(g, (float)i + 2 + by, (float)j, bx, false, false);
                        } else {
                            apdat_.DrawIcon(g, (float)i + 2 - by, (float)j - cm, bx, false, false);
                            apdat_.DrawIcon(g, (float)i + 2 + by, (float)j - cm, bx, false, false);
                            apdat_.DrawIcon(g, (float)(i + 2), (float)j + cm, bx, false, false);
                        }
                        g.PopMatrix();
                    } else {
                        apdat_.DrawIcon(g, (float)i, (float)(j - 2), bx, false, false);
                    }
                    g.SetColor(y);
                    if (bx.category_ == 3) {
                        string cr = form.MyFormBase.LT("\u30e1\u30c0\u30eb");
                        g.DrawString(cr, (float)(i + 20), (float)(j + 1));
                        int cs = i + 20 + g.StringWidth(cr) + apdat_.resCom_.seb[92].GetBoundingRect()[2] * 5;
                        system.form.FormUtil.DrawNumMedal(g, cs, j, bh.GetProvisionValue(0) + bh.GetProvisionValue(1), 4);
                        if (bririlin.unity.util.Language.Japanese()) {
                            apdat_.resCom_.DrawSeb(g, (float)(cs + 1), (float)j, 92, 10);
                        }
                    } else if (bx.category_ == 5) {
                        ax = apdat_.GetMedalOfPoint(bx.execsScript_[0][2]);
                        g.DrawString(bx.name_, (float)(i + 20), (float)(j + 1));
                        apdat_.DrawNumImage(g, 139, (long)bx.execsScript_[0][2], (float)(i + 130), (float)j, 0, 4);
                    } else if (bx.category_ == 4) {
                        ax = apdat_.GetMedalOfMoney(bx.execsScript_[0][2]);
                        g.DrawString(bx.name_, (float)(i + 20), (float)(j + 1));
                        g.DrawString(form.MyFormBase.YEN((long)bx.execsScript_[0][2]), (float)(i + 130), (float)(j + 1), 4);
                    } else if (bx.category_ == 6) {
                        // The refill is a percentage of the maximum, capped at the room left, and
                        // the medal cost is computed from that capped amount. For example, 30% of
                        // a 200 maximum is 60, but at 170 current only 30 fits, so 30 is priced.
                        int cx = main.AppData.ClampMax(bx.data_[0][0] * apdat_.GetFuelMax() / 100, apdat_.GetFuelMax() - apdat_.GetFuel());
                        g.DrawString(bx.name_, (float)(i + 20), (float)(j + 1));
                        ax = apdat_.GetMedalOfFuel(cx);
                    } else if (bx.category_ == 7) {
                        int cy = main.AppData.ClampMax(bx.data_[0][0] * apdat_.GetNitroMax() / 100, apdat_.GetNitroMax() - apdat_.GetNitro());
                        g.DrawString(bx.name_, (float)(i + 20), (float)(j + 1));
                        ax = apdat_.GetMedalOfNitro(cy);
                    } else if (bx.category_ == 15) {
                        int db = main.AppData.ClampMax(bx.data_[0][0] * apdat_.GetGrainMax() / 100, apdat_.GetGrainMax() - apdat_.GetGrain());
                        g.DrawString(bx.name_, (float)(i + 20), (float)(j + 1));
                        ax = apdat_.GetMedalOfGrain(db);
                    } else {
                        g.DrawString(bx.name_, (float)(i + 20), (float)(j + 1));
                        // An entry counts as sold out only when it has a sale start date and no
                        // sales left. Entries without a start date are never sold out here.
                        bool soldOut = bx.saleStartDate_ != -1L && bx.saleNum_ <= 0;
                        // The stock count is hidden when the entry is sold out, when flag 4096 is
                        // set on the item, or when the entry's count is negative.
                        if (!soldOut && !bx.Check(4096L) && u.num_ >= 0) {
                            g.SetColor(y);
                            g.DrawString(bx.GetNumText(u.num_), (float)(i + 130), (float)(j + 1), 4);
                        }
                    }
                    if (h) {
                        bx.read_ = true;
                        bw = bx.shopNew_;
                    }
                    // This pops the clip pushed before the icons, so every type 4 branch must
                    // reach this point.
                    g.PopClip();
                } else if (u.type_ == 1) {
                    game.Parts dg = u.Get<game.Parts>();
                    bg = dg.lock_;
                    if (this.type_ == 95) {
                        apdat_.DrawIcon(g, (float)i, (float)(j - 2), dg, true, true, 50);
                    } else {
                        apdat_.DrawIcon(g, (float)i, (float)(j - 2), dg, true, false, 50);
                    }
                    g.SetColor(y);
                    main.GraphicsExtensions.DrawString(g, new game.DataPack(dg), i + 20, j + 1, 0);
                    if (h) {
                        dg.read_ = true;
                        bw = dg.new_;
                    }
                } else if (u.type_ == 9) {
                    game.CarKit @do = u.Get<game.CarKit>();
                    game.Car dr = @do.GetCar();
                    data.CarData dx = dr.GetData();
                    bg = @do.lock_;
                    if (this.type_ == 95) {
                        apdat_.DrawIcon(g, (float)i, (float)(j - 2), @do, true);
                    } else {
                        apdat_.DrawIcon(g, (float)i, (float)(j - 2), @do, false);
                    }
                    g.SetColor(y);
                    g.DrawString(@do.GetName(true), (float)(i + 20), (float)(j + 1));
                    if (h) {
                        dx.read_ = true;
                        bw = dx.shopNew_;
                    }
                }
                // The owned count covers every part in stock with the same model and grade, not
                // only the identical object. It is shown in every shop except buy-back.
                if (this.type_ != 95 && u.type_ == 1) {
                    game.Parts dy = u.Get<game.Parts>();
                    int fy = 0;
                    for (int gf = 0; gf < apdat_.store_.stock_.Count; gf++) {
                        if (apdat_.store_.stock_[gf].type_ == 1) {
                            game.Parts hi = apdat_.store_.stock_[gf].Get<game.Parts>();
                            if (dy.modelId_ == hi.modelId_ && dy.grade_ == hi.grade_) {
                                fy++;
                            }
                        }
                    }
                    g.SetColor(y);
                    g.DrawString(form.MyFormBase.LT("<0>\u500b", form.MyFormBase.Format(fy, 2)), (float)(i + 130), (float)(j + 1), 4);
                    g.SetColor(60, 100, 200);
                    g.DrawString(form.MyFormBase.LT("\u6240\u6301"), (float)(i + 130 - 22), (float)(j + 1), 4);
                }
                // Only one price form is drawn, in this order: billing item, lock mark, value
                // `ay`, value `ax`, then money. A locked entry therefore never shows its price.
                if (bh != null) {
                    // A billing item shows as sold out when its state is not 0, or when the
                    // matching product item has no sales left.
                    bool id = !(bh.GetState() == 0);
                    data.ItemData @if = apdat_.SearchProductItem((string)bh.productId_);
                    if (@if != null && @if.saleNum_ == 0) {
                        id = true;
                    }
                    if (id) {
                        g.SetColor(255, 0, 0);
                        g.DrawString(system.BririlinText.LT("\u58f2\u308a\u5207\u308c"), (float)(c[7] - 10), (float)(j + 1), 4);
                    } else {
                        g.SetColor(255, 255, 255);
                        // The three-dot placeholder appears while the billing price text is still
                        // empty.
                        if (java.lang.StringEx.Length(bh.GetPrice()) > 0) {
                            g.DrawStringBold(bh.GetPrice(), (float)(c[7] - 10), (float)(j + 1), bririlin.unity.ui.Graphics.GetColorOfRGB(29, 73, 156), 4);
                        } else {
                            g.DrawStringBold("\uff65\uff65\uff65", (float)(c[7] - 10), (float)(j + 1), bririlin.unity.ui.Graphics.GetColorOfRGB(29, 73, 156), 4);
                        }
                    }
                } else if (bg) {
                    apdat_.DrawLock(g, c[7] - 10, j + 1, 4);
                } else if (ay > 0) {
                    g.PushMatrix(bririlin.unity.ui.Matrix.ScaleTemporary(0.84f, 0.84f, 0f, 0f));
                    // The icon is offset by `n` digits of 8 px so that all rows line up with the
                    // widest price.
                    apdat_.resCom_.DrawSebAnchor(g, (float)(c[7] - 10 - n * 8 - 14), (float)(j + 6), 45, 34);
                    g.PopMatrix();
                    // The number image depends on whether `ay` is within `save_.ints[21]`: 139 if
                    // it is, 63 if not.
                    int @in = ((ay <= apdat_.save_.ints[21]) ? 139 : 63);
                    apdat_.DrawNumImage(g, @in, (long)ay, (float)(c[7] - 10), (float)j, 0, 4);
                } else if (ax > 0) {
                    g.PushMatrix(bririlin.unity.ui.Matrix.ScaleTemporary(0.84f, 0.84f, 0f, 0f));
                    apdat_.resCom_.DrawSebAnchor(g, (float)(c[7] - 10 - n * 8 - 10), (float)(j + 6), 91, 34);
                    g.PopMatrix();
                    apdat_.DrawNumImage(g, 92, (long)ax, (float)(c[7] - 10), (float)j, 0, 4);
                } else if (@as > 0L) {
                    g.SetColor(y);
                    // The money price turns red when it cannot be paid, except in buy-back, where
                    // the amount is received rather than paid.
                    if (this.type_ != 95 && !apdat_.CheckMoney(@as)) {
                        g.SetColor(255, 0, 0);
                    }
                    g.DrawText(form.MyFormBase.YEN(@as), (float)(c[7] - 10 - 48), (float)(j + 1), 48f, 4);
                }
                g.PopFont();
                if (apdat_.CheckWorkEvolution(u)) {
                    apdat_.DrawWorkEvolutionMark(g, c[9] - 8, j + 14, u, 64);
                }
                if (bw) {
                    apdat_.DrawNew(g, i - 6, j - 2, 0, 0.67f);
                }
                j += 20;
            }
            // The detail area starts 19 px above the box bottom `c[8]`. The ruled line over it is
            // drawn only for shop types 92, 93 and 95.
            j = c[8] - 19;
            if (this.type_ == 92 || this.type_ == 93 || this.type_ == 95) {
                g.SetColor(main.AppData.COLOR_RULED_LINE);
                g.DrawLine((float)(c[9] + 2), (float)j, (float)(c[7] - 3), (float)j, 1f);
            }
            j += 4;
            // Details are drawn only when the selection is inside the current page. A negative or
            // stale index shows nothing.
            if (0 <= this.select_ && this.select_ < e.Count) {
                if (e[this.select_].type_ == 4) {
                    data.ItemData io = e[this.select_].Get<data.ItemData>();
                    this.DrawItemInfo(g, c[9] + 5, j, c[10] - 10, io);
                    system.billing.ui.BillingItem @is = null;
                    if (io.productId_ != -1) {
                        @is = system.billing.MyBilling.GetInstance().GetItem(io.productId_);
                    }
                    // The breakdown into two counts replaces the explanation text only when the
                    // item has a nonzero second provision value and the language check passes.
                    if (@is != null && @is.GetProvisionValue(1) > 0 && form.MyFormBase.Jp()) {
                        j = this.GetBoxFooterY(c[8]);
                        g.SetColor(60, 100, 200);
                        g.DrawString("\u5185\u8a33", (float)c[9], (float)j);
                        for (int lo = 0; lo < 2; lo++) {
                            // The width from `c[9]` + 40 to `c[7]` is split into two columns, and
                            // the "+" joins the first value to the second.
                            int[] mc = apdat_.GetEvenlyDivisionArea(c[9] + 40, c[7], 20, lo, 2, true);
                            g.SetColor(60, 100, 200);
                            g.DrawString((lo == 0) ? "\u6709\u511f" : "\u7121\u511f", (float)mc[0], (float)j);
                            g.SetColor(30, 30, 30);
                            g.DrawString(@is.GetProvisionValue(lo) + "\u679a", (float)mc[1], (float)j, 4);
                            if (lo == 0) {
                                g.SetColor(60, 100, 200);
                                g.DrawString("+", (float)(mc[1] + 10), (float)j, 2);
                            }
                        }
                    } else {
                        g.SetColor(60, 100, 200);
                        g.DrawText(bririlin.unity.ui.TextLayout.RemovePositionTag(io.GetExplain()), (float)(c[3] + 5), (float)this.GetBoxFooterY(c[8]), (float)(c[4] - 10), 2);
                    }
                } else if (e[this.select_].type_ == 1) {
                    game.Parts ms = e[this.select_].Get<game.Parts>();
                    this.DrawPartsInfo(g, c[9] + 5, j, c[10] - 10, ms, null, false, 10);
                    g.SetColor(60, 100, 200);
                    g.DrawText(ms.GetExplain(), (float)(c[3] + 5), (float)this.GetBoxFooterY(c[8]), (float)(c[4] - 10), 2);
                } else if (e[this.select_].type_ == 9) {
                    game.CarKit no = e[this.select_].Get<game.CarKit>();
                    this.DrawCarKitInfo(g, c[9] + 5, j, c[10] - 10, no, 5);
                    g.SetColor(60, 100, 200);
                    g.DrawString2(form.MyFormBase.LT("\u30ad\u30c3\u30c8\u3092\u4f7f\u3063\u3066\u65b0\u8eca\u3092\u4f5c\u308c\u307e\u3059"), 120f, (float)this.GetBoxFooterY(c[8]), 2);
                }
            }
            if (this.type_ == 94) {
                // The first button takes half the inner width. The second starts 1 px before its
                // end and runs to `c[1]`, so the borders overlap.
                int nx = c[4] / 2;
                int ny = c[3];
                int on = 24;
                j = c[2] + 3;
                int @or = j + 6 + 1;
                g.PushFont(10);
                apdat_.DrawRirekiBox(g, ny, j, nx);
                g.SetColor(0, 0, 0);
                g.DrawString(form.MyFormBase.LT("<pic=medal>\u30e1\u30c0\u30eb\u306e\u8cfc\u5165\u5c65\u6b74"), (float)(ny + nx / 2), (float)@or, 2);
                // Touch ids 1310720 and 1310721 tell the two buttons apart, and each also carries
                // its own key flag.
                surface.GameView.AddTouch(g, 2, ny + 3, j + 3, nx - 6, on - 6, 1310720, bririlin.unity.surface.TouchOption.Create(256).Keys(67108864));
                ny += nx - 1;
                nx = c[1] - ny;
                apdat_.DrawRirekiBox(g, ny, j, nx);
                g.SetColor(60, 60, 0);
                g.DrawString(form.MyFormBase.LT("\u5c4a\u304b\u306a\u3044\u5834\u5408\u306f\u30b3\u30c1\u30e9"), (float)(ny + nx / 2), (float)@or, 2);
                surface.GameView.AddTouch(g, 2, ny + 3, j + 3, nx - 6, on - 6, 1310721, bririlin.unity.surface.TouchOption.Create(256).Keys(134217728));
                g.PopFont();
                // The connecting overlay is drawn last, on top of the shop, for as long as
                // `thState_` is nonzero.
                if (thState_ != 0) {
                    apdat_.DrawConnecting(g, 120, 120);
                }
            }
        }
    }
}
