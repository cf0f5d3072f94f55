/*
 * Draws a shop list window, choosing its title from `type_` among four shop types. It sizes and
 * draws the window frame, then the background, the swipe box and the scrollbar. It then measures
 * the widest price on the current page and draws each visible row: icon, name, owned count and one
 * price form, plus a touch region per row. Below the list it shows details for the row at
 * `select_`, and for `TYPE_TREASURE_SHOP` it adds two buttons at the bottom. Besides drawing, it
 * sets `read_` on visible items, parts and car data unless `type_` is 95.
 */
using System.Text;
using bririlin.unity.ui;

namespace form {
    public partial class SubForm : MyFormBase, java.lang.JRunnable {
        /// <summary>
        /// Reads `type_`, `arg1_`, `page_`, `scrollValue_`, `scrollMax_`, `select_` and
        /// `dataTable_` without changing them, and registers touch regions through
        /// `surface.GameView.AddTouch` as it draws.
        /// </summary>
        private void TYPE_CAR_SHOP_Draw(Graphics g) {
            // If `type_` matches none of the four checks below, the title stays empty.
            string title = string.Empty;
            if (type_ == TYPE_CAR_SHOP) {
                title = LT("\u30ab\u30fc\u30b7\u30e7\u30c3\u30d7");
            }
            if (type_ == TYPE_ITEM_SHOP) {
                title = LT("\u30a2\u30a4\u30c6\u30e0\u30b7\u30e7\u30c3\u30d7");
            }
            if (type_ == TYPE_TREASURE_SHOP) {
                title = LT("\u304a\u5b9d\u30b7\u30e7\u30c3\u30d7");
            }
            if (type_ == 95) {
                title = LT("\u8cb7\u53d6");
            }
            // The window is 217 px high by default. When `arg1_` is non-zero it shrinks 20 px for
            // each row slot that page 0 leaves unused. For example, `scrollMax_` = 8 with 5
            // entries gives 217 - 3 * 20 = 157. If page 0 has more entries than `scrollMax_`, the
            // window grows instead.
            int windowHeight = 217;
            if (arg1_ != 0) {
                windowHeight -= (scrollMax_ - dataTable_[0].List.Count) * 20;
            }
            // For the treasure shop, title style 1 is set only around `DrawWindow` and reset to 0
            // straight after, so later windows get style 0.
            if (type_ == TYPE_TREASURE_SHOP) {
                apdat_.SetWindowTitle(1);
            }
            // `win` holds the window's coordinates. Here `win[3]` and `win[4]` are a left x and a
            // width, `win[7]` is the right x that prices align to, `win[9]` is the left x for rows
            // and details, and `win[0]`, `win[6]`, `win[8]` and `win[2]` are y values.
            int[] win = DrawWindow(g, 218, windowHeight, title, 8, 32, 21, 4);
            if (type_ == TYPE_TREASURE_SHOP) {
                apdat_.SetWindowTitle(0);
            }
            System.Collections.Generic.List<game.DataPack> rows = dataTable_[page_].List;
            // In the buy-back shop (type 95) `markRead` is false, so viewing a row neither marks it read
            // nor shows its new mark.
            bool markRead = !(type_ == 95);
            // Each row puts its icon at `rowX`, its label at `rowX + 20` and counts right-aligned
            // at `rowX + 130`.
            int rowX = win[9] + 10;
            int y = GetBoxHeaderY(win[6]);
            // The background and then the swipe box are drawn inside the same rectangle, from
            // `win[0] + 1` down to `win[6]`. Each push is matched by its pop before the next one.
            g.PushImageClip(win[3] - 1, win[0] + 1, win[4] + 2, win[6] - win[0] - 1);
            apdat_.resCom_.DrawSeb(g, win[3] - 1, win[0] + 1, 111, ((type_ == TYPE_TREASURE_SHOP) ? 1 : 0));
            g.PopImageClip();
            g.PushClip(win[3] - 1, win[0] + 1, win[4] + 2, win[6] - win[0] - 1);
            swipeBox_.Draw(g, win[3], win[0], win[4], win[6] - win[0], null);
            g.PopClip();
            DrawSwipeScroll(g, win, swipeBox_);
            // The scrollbar gets the page's entry count and `scrollMax_` as the number of visible
            // slots.
            DrawScroll(g, win, rows.Count, scrollMax_, 0, VALUE_SELECT);
            int selX;
            // `priceDigits` is the widest price in digits, never below 1. It is taken over every entry on
            // the page, not just the visible rows, so the price icons keep one alignment while
            // scrolling. For example, a highest price of 12345 gives `priceDigits` = 5 and moves the icon 40
            // px left of the number's right edge.
            int priceDigits = 1;
            // All rows are measured, so hidden rows also affect `priceDigits`.
            for (int k = 0; k < rows.Count; k++) {
                game.DataPack pack = rows[k];
                int medals = 0;
                int points = 0;
                // Only `points` and `medals` are used here. The return value, the money price,
                // does not affect the alignment.
                GetPrice(pack, out points, out medals);
                if (medals > 0 && priceDigits < main.Util.GetNumFigures(medals)) {
                    priceDigits = main.Util.GetNumFigures(medals);
                }
                if (points > 0 && priceDigits < main.Util.GetNumFigures(points)) {
                    priceDigits = main.Util.GetNumFigures(points);
                }
            }
            y = win[6] + 8;
            // At most `scrollMax_` rows are drawn, starting at `scrollValue_` and stopping at the
            // end of the list. For example, `scrollValue_` = 3 and `scrollMax_` = 5 with 6 entries
            // draws rows 3, 4 and 5.
            for (int row = scrollValue_; row < scrollValue_ + scrollMax_; row++) {
                if (row >= rows.Count) {
                    break;
                }
                game.DataPack pack = rows[row];
                bool selected = select_ == row;
                int rightX = win[7] - 10;
                // The selected row uses the selection text color, and all other rows use dark gray
                // (30, 30, 30).
                int textColor = (selected ? main.AppData.COLOR_SELECT_TEXT : Graphics.GetColorOfRGB(30, 30, 30));
                // The highlight runs from the label x to `rightX` and is 14 px tall, starting 1 px
                // above the text baseline y.
                if (selected) {
                    selX = rowX + 20;
                    g.SetColor(main.AppData.COLOR_SELECT_BG);
                    g.FillRect(selX - 1, y - 1, rightX - selX + 2, 14f);
                }
                // Integer packs holding 0 get a touch region with no option. Every other row gets
                // `TouchOption.Create(16)`.
                bool withTouchOption = true;
                if (pack.type_ == game.DataPack.TYPE_INT && pack.Get<int>() == 0) {
                    withTouchOption = false;
                }
                // The row index is OR'ed into VALUE_SELECT, the same flag passed to `DrawScroll`, so a
                // touch can be mapped back to its row.
                surface.GameView.AddTouch(g, 11, rowX + 20 - 1, y - 1, rightX - (rowX + 20) + 2, 14, VALUE_SELECT | row, (withTouchOption ? bririlin.unity.surface.TouchOption.Create(16) : null));
                long money = 0L;
                int medals = 0;
                int points = 0;
                bool locked = false;
                // `money`, `points` and `medals` come from `GetPrice`. The item category branches
                // below may replace `medals` with a price computed from the item's own data.
                money = GetPrice(pack, out points, out medals);
                system.billing.ui.BillingItem billingItem = null;
                g.PushFont(10);
                money = GetPrice(pack, out points, out medals);
                bool isNew = false;
                // Integer packs 0 and 1 are fixed entries rather than goods. Pack 0 draws a
                // sprite, a label and the store's total and max right-aligned. Pack 1 draws a
                // sprite and a label only.
                if (pack.type_ == game.DataPack.TYPE_INT && pack.Get<int>() == 0) {
                    apdat_.resGame_.DrawSeb(g, rowX - 4, y - 1, 80);
                    g.SetColor(textColor);
                    g.DrawString(LT("\u6301\u3061\u7269\u306e\u58f2\u5374"), rowX + 20, y);
                    // The two counts are passed to `LT` as one tab-separated string, one value per
                    // placeholder `<0>` and `<1>`.
                    g.DrawString(LT("<0>/<1>\u500b", new StringBuilder().Append(apdat_.store_.GetTotal()).Append("\t").Append(apdat_.store_.GetMax()).ToString()), win[7] - 10, y, Graphics.RIGHT);
                } else if (pack.type_ == game.DataPack.TYPE_INT && pack.Get<int>() == 1) {
                    apdat_.resCom_.DrawSeb(g, rowX, y - 1, 8, 65);
                    g.SetColor(textColor);
                    g.DrawString(LT("\u5229\u7528\u898f\u7d04\u3092\u8aad\u3080"), rowX + 20, y);
                } else if (pack.type_ == game.DataPack.TYPE_ITEM) {
                    data.ItemData item = pack.Get<data.ItemData>();
                    // `productId_` of -1 means no billing lookup. `billingItem` stays null, so the
                    // price falls through to the lock, points, medal or money branches.
                    if (item.productId_ != -1) {
                        billingItem = system.billing.MyBilling.GetInstance().GetItem(item.productId_);
                    }
                    // The clip is a 20 px band starting 6 px above the row and spanning the full
                    // game width, so icons drawn here stay inside the row's band.
                    g.PushClip(0f, y - 6, view_.GetGameWidth(), 20f);
                    // For categories 6, 7 and 15 the icon is drawn at 0.75 scale and repeated by
                    // amount. If `data_[0][0]` is below 50 it is drawn once. From 50 to 99 it is
                    // drawn twice, side by side `spreadX` apart. At 100 or more it is drawn three
                    // times in a triangle. Category 7 uses a tighter spread of 2.5 by 1.
                    if (item.category_ == 6 || item.category_ == 7 || item.category_ == 15) {
                        float spreadX = 3.5f;
                        float spreadY = 1.5f;
                        if (item.category_ == 7) {
                            spreadX = 2.5f;
                            spreadY = 1f;
                        }
                        g.PushMatrix(Matrix.ScaleTemporary(0.75f, 0.75f, 0f, 0f));
                        if (item.data_[0][0] < 50) {
                            apdat_.DrawIcon(g, rowX + 2, y, item, false, false);
                        } else if (item.data_[0][0] < 100) {
                            apdat_.DrawIcon(g, rowX + 2 - spreadX, y, item, false, false);
                            apdat_.DrawIcon(g, rowX + 2 + spreadX, y, item, false, false);
                        } else {
                            apdat_.DrawIcon(g, rowX + 2 - spreadX, y - spreadY, item, false, false);
                            apdat_.DrawIcon(g, rowX + 2 + spreadX, y - spreadY, item, false, false);
                            apdat_.DrawIcon(g, rowX + 2, y + spreadY, item, false, false);
                        }
                        g.PopMatrix();
                    } else {
                        apdat_.DrawIcon(g, rowX, y - 2, item, false, false);
                    }
                    g.SetColor(textColor);
                    if (item.category_ == 3) {
                        string medalLabel = LT("\u30e1\u30c0\u30eb");
                        g.DrawString(medalLabel, rowX + 20, y + 1);
                        // The medal count is right-aligned at a point past the label: the label's
                        // width plus five times the width of sprite 92's bounding rect.
                        int numX = rowX + 20 + g.StringWidth(medalLabel) + apdat_.resCom_.seb[92].GetBoundingRect()[2] * 5;
                        // The number shown is the sum of provision values 0 and 1.
                        system.form.FormUtil.DrawNumMedal(g, numX, y, billingItem.GetProvisionValue(0) + billingItem.GetProvisionValue(1), Graphics.RIGHT);
                        if (bririlin.unity.util.Language.Japanese()) {
                            apdat_.resCom_.DrawSeb(g, numX + 1, y, 92, 10);
                        }
                    } else if (item.category_ == 5) {
                        // The amount sits in `execsScript_[0][2]`. It is drawn as a number image,
                        // and the medal price is computed from it.
                        medals = apdat_.GetMedalOfPoint(item.execsScript_[0][2]);
                        g.DrawString(item.name_, rowX + 20, y + 1);
                        apdat_.DrawNumImage(g, 139, item.execsScript_[0][2], rowX + 130, y, 0, Graphics.RIGHT);
                    } else if (item.category_ == 4) {
                        medals = apdat_.GetMedalOfMoney(item.execsScript_[0][2]);
                        g.DrawString(item.name_, rowX + 20, y + 1);
                        g.DrawString(YEN(item.execsScript_[0][2]), rowX + 130, y + 1, Graphics.RIGHT);
                    } else if (item.category_ == 6) {
                        // The amount is a percentage of the maximum: `data_[0][0]` = 50 with a max
                        // of 200 gives 100. It is then passed to `ClampMax` with the room left
                        // (max minus current), and the medal price is computed from the result.
                        // Categories 7 and 15 repeat this pattern for nitro and grain.
                        int fuel = main.AppData.ClampMax(item.data_[0][0] * apdat_.GetFuelMax() / 100, apdat_.GetFuelMax() - apdat_.GetFuel());
                        g.DrawString(item.name_, rowX + 20, y + 1);
                        medals = apdat_.GetMedalOfFuel(fuel);
                    } else if (item.category_ == 7) {
                        int nitro = main.AppData.ClampMax(item.data_[0][0] * apdat_.GetNitroMax() / 100, apdat_.GetNitroMax() - apdat_.GetNitro());
                        g.DrawString(item.name_, rowX + 20, y + 1);
                        medals = apdat_.GetMedalOfNitro(nitro);
                    } else if (item.category_ == 15) {
                        int grain = main.AppData.ClampMax(item.data_[0][0] * apdat_.GetGrainMax() / 100, apdat_.GetGrainMax() - apdat_.GetGrain());
                        g.DrawString(item.name_, rowX + 20, y + 1);
                        medals = apdat_.GetMedalOfGrain(grain);
                    } else {
                        g.DrawString(item.name_, rowX + 20, y + 1);
                        // An item counts as sold out when it has a sale start date and `saleNum_`
                        // is 0 or less. The count `pack.num_` is shown only when the item is not
                        // sold out, flag 4096 is not set and `num_` is non-negative.
                        bool soldOut = item.saleStartDate_ != -1L && item.saleNum_ <= 0;
                        if (!soldOut && !item.Check(4096L) && pack.num_ >= 0) {
                            g.SetColor(textColor);
                            g.DrawString(item.GetNumText(pack.num_), rowX + 130, y + 1, Graphics.RIGHT);
                        }
                    }
                    // `read_` is set each time the row is drawn while visible, not only when it is
                    // selected.
                    if (markRead) {
                        item.read_ = true;
                        isNew = item.shopNew_;
                    }
                    g.PopClip();
                } else if (pack.type_ == game.DataPack.TYPE_PARTS) {
                    game.Parts parts = pack.Get<game.Parts>();
                    locked = parts.lock_;
                    // Type 95 passes `true` as the second flag to `DrawIcon`, while other shops
                    // pass `false`. The same split is used for car kits below.
                    if (type_ == 95) {
                        apdat_.DrawIcon(g, rowX, y - 2, parts, true, true, 50);
                    } else {
                        apdat_.DrawIcon(g, rowX, y - 2, parts, true, false, 50);
                    }
                    g.SetColor(textColor);
                    main.GraphicsExtensions.DrawString(g, new game.DataPack(parts), rowX + 20, y + 1, 0);
                    if (markRead) {
                        parts.read_ = true;
                        isNew = parts.new_;
                    }
                } else if (pack.type_ == game.DataPack.TYPE_CARKIT) {
                    game.CarKit kit = pack.Get<game.CarKit>();
                    game.Car car = kit.GetCar();
                    data.CarData carData = car.GetData();
                    locked = kit.lock_;
                    if (type_ == 95) {
                        apdat_.DrawIcon(g, rowX, y - 2, kit, true);
                    } else {
                        apdat_.DrawIcon(g, rowX, y - 2, kit, false);
                    }
                    g.SetColor(textColor);
                    g.DrawString(kit.GetName(true), rowX + 20, y + 1);
                    if (markRead) {
                        carData.read_ = true;
                        isNew = carData.shopNew_;
                    }
                }
                // Outside type 95, the parts row also shows how many stock entries share this
                // part's `modelId_` and `grade_`. The count is right-aligned at `rowX + 130`, with
                // a blue label 22 px to its left.
                if (type_ != 95 && pack.type_ == game.DataPack.TYPE_PARTS) {
                    game.Parts parts = pack.Get<game.Parts>();
                    int ownedCount = 0;
                    for (int k = 0; k < apdat_.store_.stock_.Count; k++) {
                        if (apdat_.store_.stock_[k].type_ == game.DataPack.TYPE_PARTS) {
                            game.Parts stockParts = apdat_.store_.stock_[k].Get<game.Parts>();
                            if (parts.modelId_ == stockParts.modelId_ && parts.grade_ == stockParts.grade_) {
                                ownedCount++;
                            }
                        }
                    }
                    g.SetColor(textColor);
                    g.DrawString(LT("<0>\u500b", Format(ownedCount, 2)), rowX + 130, y + 1, Graphics.RIGHT);
                    g.SetColor(60, 100, 200);
                    g.DrawString(LT("\u6240\u6301"), rowX + 130 - 22, y + 1, Graphics.RIGHT);
                }
                // Only one price form is drawn, in this order: billing item, lock mark, points,
                // medals, then money. A locked entry therefore never shows its price.
                if (billingItem != null) {
                    // A billing item counts as sold out when its state is non-zero or when its
                    // product item has `saleNum_` of 0. Otherwise its price string is drawn in
                    // bold, or a placeholder if the string is empty.
                    bool soldOut = !(billingItem.GetState() == 0);
                    data.ItemData productItem = apdat_.SearchProductItem((string)billingItem.productId_);
                    if (productItem != null && productItem.saleNum_ == 0) {
                        soldOut = true;
                    }
                    if (soldOut) {
                        g.SetColor(255, 0, 0);
                        g.DrawString(system.BririlinText.LT("\u58f2\u308a\u5207\u308c"), win[7] - 10, y + 1, Graphics.RIGHT);
                    } else {
                        g.SetColor(255, 255, 255);
                        if (java.lang.StringEx.Length(billingItem.GetPrice()) > 0) {
                            g.DrawStringBold(billingItem.GetPrice(), win[7] - 10, y + 1, Graphics.GetColorOfRGB(29, 73, 156), Graphics.RIGHT);
                        } else {
                            g.DrawStringBold("\uff65\uff65\uff65", win[7] - 10, y + 1, Graphics.GetColorOfRGB(29, 73, 156), Graphics.RIGHT);
                        }
                    }
                } else if (locked) {
                    apdat_.DrawLock(g, win[7] - 10, y + 1, Graphics.RIGHT);
                } else if (points > 0) {
                    // The points icon and the medal icon below are both drawn at 0.84 scale, with
                    // a 14 px and a 10 px extra offset respectively, to the left of the
                    // right-aligned number.
                    g.PushMatrix(Matrix.ScaleTemporary(0.84f, 0.84f, 0f, 0f));
                    // The icon is offset by `priceDigits` digits of 8 px so that all rows line up with the
                    // widest price.
                    apdat_.resCom_.DrawSebAnchor(g, win[7] - 10 - priceDigits * 8 - 14, y + 6, 45, Graphics.HCENTER | Graphics.VCENTER);
                    g.PopMatrix();
                    // The number image depends on whether `points` is within `save_.ints[21]`: 139 if
                    // it is, 63 if not.
                    int numImage = ((points <= apdat_.save_.ints[21]) ? 139 : 63);
                    apdat_.DrawNumImage(g, numImage, points, win[7] - 10, y, 0, Graphics.RIGHT);
                } else if (medals > 0) {
                    g.PushMatrix(Matrix.ScaleTemporary(0.84f, 0.84f, 0f, 0f));
                    apdat_.resCom_.DrawSebAnchor(g, win[7] - 10 - priceDigits * 8 - 10, y + 6, 91, Graphics.HCENTER | Graphics.VCENTER);
                    g.PopMatrix();
                    apdat_.DrawNumImage(g, 92, medals, win[7] - 10, y, 0, Graphics.RIGHT);
                } else if (money > 0L) {
                    g.SetColor(textColor);
                    // The money price turns red when `CheckMoney(money)` returns false, except in
                    // type 95.
                    if (type_ != 95 && !apdat_.CheckMoney(money)) {
                        g.SetColor(255, 0, 0);
                    }
                    // The price is right-aligned in a 48 px wide text box ending at `win[7]` - 10.
                    g.DrawText(YEN(money), win[7] - 10 - 48, y + 1, 48f, Graphics.RIGHT);
                }
                // Every row branch falls through to here, so this pop matches the `PushFont(10)`
                // made earlier for the row.
                g.PopFont();
                // The evolution mark and the new mark are drawn after the font pop, outside the
                // row's price logic.
                if (apdat_.CheckWorkEvolution(pack)) {
                    apdat_.DrawWorkEvolutionMark(g, win[9] - 8, y + 14, pack, 64);
                }
                if (isNew) {
                    apdat_.DrawNew(g, rowX - 6, y - 2, 0, 0.67f);
                }
                // Rows are spaced 20 px apart, the same step used when shrinking the window
                // height.
                y += 20;
            }
            // The detail area starts 19 px above the box bottom `win[8]`. The ruled line over it is
            // drawn only for shop types 92, 93 and 95.
            y = win[8] - 19;
            if (type_ == TYPE_CAR_SHOP || type_ == TYPE_ITEM_SHOP || type_ == 95) {
                g.SetColor(main.AppData.COLOR_RULED_LINE);
                g.DrawLine(win[9] + 2, y, win[7] - 3, y, 1f);
            }
            y += 4;
            // Details are drawn only when `select_` is a valid index on the current page, so a
            // negative `select_` draws nothing here.
            if (0 <= select_ && select_ < rows.Count) {
                if (rows[select_].type_ == game.DataPack.TYPE_ITEM) {
                    data.ItemData item = rows[select_].Get<data.ItemData>();
                    DrawItemInfo(g, win[9] + 5, y, win[10] - 10, item);
                    system.billing.ui.BillingItem billingItem = null;
                    if (item.productId_ != -1) {
                        billingItem = system.billing.MyBilling.GetInstance().GetItem(item.productId_);
                    }
                    // When the billing item has a positive provision value 1 and `Jp()` holds, the
                    // footer shows the two provision values side by side. Otherwise it shows the
                    // item's explanation with its position tags removed.
                    if (billingItem != null && billingItem.GetProvisionValue(1) > 0 && Jp()) {
                        y = GetBoxFooterY(win[8]);
                        g.SetColor(60, 100, 200);
                        g.DrawString("\u5185\u8a33", win[9], y);
                        for (int kind = 0; kind < 2; kind++) {
                            // The width from `win[9]` + 40 to `win[7]` is split into two columns, and
                            // the "+" joins the first value to the second.
                            int[] column = apdat_.GetEvenlyDivisionArea(win[9] + 40, win[7], 20, kind, 2, true);
                            g.SetColor(60, 100, 200);
                            g.DrawString((kind == 0) ? "\u6709\u511f" : "\u7121\u511f", column[0], y);
                            g.SetColor(30, 30, 30);
                            g.DrawString(billingItem.GetProvisionValue(kind) + "\u679a", column[1], y, Graphics.RIGHT);
                            if (kind == 0) {
                                g.SetColor(60, 100, 200);
                                g.DrawString("+", column[1] + 10, y, Graphics.HCENTER);
                            }
                        }
                    } else {
                        g.SetColor(60, 100, 200);
                        g.DrawText(TextLayout.RemovePositionTag(item.GetExplain()), win[3] + 5, GetBoxFooterY(win[8]), win[4] - 10, Graphics.HCENTER);
                    }
                } else if (rows[select_].type_ == game.DataPack.TYPE_PARTS) {
                    game.Parts parts = rows[select_].Get<game.Parts>();
                    DrawPartsInfo(g, win[9] + 5, y, win[10] - 10, parts, null, false, 10);
                    g.SetColor(60, 100, 200);
                    g.DrawText(parts.GetExplain(), win[3] + 5, GetBoxFooterY(win[8]), win[4] - 10, Graphics.HCENTER);
                } else if (rows[select_].type_ == game.DataPack.TYPE_CARKIT) {
                    game.CarKit kit = rows[select_].Get<game.CarKit>();
                    DrawCarKitInfo(g, win[9] + 5, y, win[10] - 10, kit, 5);
                    g.SetColor(60, 100, 200);
                    g.DrawString2(LT("\u30ad\u30c3\u30c8\u3092\u4f7f\u3063\u3066\u65b0\u8eca\u3092\u4f5c\u308c\u307e\u3059"), 120f, GetBoxFooterY(win[8]), Graphics.HCENTER);
                }
            }
            // The two buttons sit 3 px below `win[2]` and are 24 px high. Their touch regions are
            // inset 3 px on each side and report 1310720 and 1310721, bound to `KEY_RIREKI` and
            // `KEY_NOT_ARRIVED`.
            if (type_ == TYPE_TREASURE_SHOP) {
                // The first button takes half the inner width. The second starts 1 px before its
                // end and runs to `win[1]`, so the borders overlap.
                int buttonWidth = win[4] / 2;
                int buttonX = win[3];
                int buttonHeight = 24;
                y = win[2] + 3;
                int labelY = y + 6 + 1;
                g.PushFont(10);
                apdat_.DrawRirekiBox(g, buttonX, y, buttonWidth);
                g.SetColor(0, 0, 0);
                g.DrawString(LT("<pic=medal>\u30e1\u30c0\u30eb\u306e\u8cfc\u5165\u5c65\u6b74"), buttonX + buttonWidth / 2, labelY, Graphics.HCENTER);
                surface.GameView.AddTouch(g, 2, buttonX + 3, y + 3, buttonWidth - 6, buttonHeight - 6, 1310720, bririlin.unity.surface.TouchOption.Create(256).Keys(KEY_RIREKI));
                buttonX += buttonWidth - 1;
                buttonWidth = win[1] - buttonX;
                apdat_.DrawRirekiBox(g, buttonX, y, buttonWidth);
                g.SetColor(60, 60, 0);
                g.DrawString(LT("\u5c4a\u304b\u306a\u3044\u5834\u5408\u306f\u30b3\u30c1\u30e9"), buttonX + buttonWidth / 2, labelY, Graphics.HCENTER);
                surface.GameView.AddTouch(g, 2, buttonX + 3, y + 3, buttonWidth - 6, buttonHeight - 6, 1310721, bririlin.unity.surface.TouchOption.Create(256).Keys(KEY_NOT_ARRIVED));
                g.PopFont();
                // While `thState_` is non-zero, a connecting indicator is drawn at (120, 120) on
                // top of the window.
                if (thState_ != 0) {
                    apdat_.DrawConnecting(g, 120, 120);
                }
            }
        }
    }
}
