/*
 * Draws promotional flier panels and prepares several screens of a partial form. DrawFlier picks a
 * layout from the data pack's type: a limited lottery (17), a sale item (4) or a gold-lottery
 * notice (6). Each panel registers a touch region, and when the pack belongs to a list of more
 * than one it also adds two animated arrow touches. DrawTable and GetGroupAssignInfo are drawing
 * and counting helpers. The remaining methods are per-screen initialisers that fill the form's
 * shared fields (list1_, list2_, ary1_, value1_, value2_, page_, event resources) for the update
 * and draw code that reads them later.
 */
#region

using bririlin.unity.ui;
using bririlin.unity.util;
#endregion

namespace form
{
    public partial class SubForm : MyFormBase, java.lang.JRunnable
    {
        /// <summary>
        /// Draws one flier panel whose top edge is y, reading only pack and the form's own state.
        /// Every path that gets past the early returns reaches the end, where the saved outline
        /// width is put back.
        /// </summary>
        private void DrawFlier(Graphics g, int y, game.DataPack pack, int frame, System.Collections.Generic.List<game.DataPack> dataList = null)
        {
            if (pack == null)
            {
                return;
            }

            // A sale item whose saleNum_ is zero or below draws nothing. This return comes before
            // the outline width is changed, so there is nothing to restore.
            if (pack.type_ == 4)
            {
                if (pack.Get<data.ItemData>().saleNum_ <= 0)
                {
                    return;
                }
            }

            // The global outline width is saved here and restored on the last line, because no
            // return follows this point.
            float outlineWidth = Graphics.GetOutlineWidth();
            Graphics.SetOutlineWidth(.5f);
            int windowWidth = 224;
            int windowHeight = 110;
            // Centres the 224-wide window on x = 120: 120 - 112 = 8. From that, bannerX = 50,
            // bannerY = top + 95, textX = 98 and textY = top + 18 are the anchors every branch
            // offsets from.
            int x = 120 - windowWidth / 2;
            int top = y;
            int bannerX = x + 42;
            int bannerY = top + windowHeight - 0xf;
            int textX = x + 90;
            int textY = top + 20 - 2;
            int size = 20;

            if (pack.type_ == 17)
            {
                // Marks the lottery as read each time it is drawn.
                data.LimitedLotteryData lottery = pack.Get<data.LimitedLotteryData>();
                lottery.read_ = true;
                string names = string.Empty;
                var service = system.BririlinService.GetInstance();
                // The movie plays only for users with an even numeric id, until 259,200,000 ms
                // (three days) have passed since startDate_. After that it plays for everyone.
                bool showMovie = service.GetUserIdInt() % 2 == 0;

                if (main.AppData.GetTimeMillis() - lottery.startDate_ >= 3 * 24 * 3600 * 1000L)
                {
                    showMovie = true;
                }

                // The movie branch needs four things: the first banner is a car (type 0) with
                // contents 52, movieWait_ is zero or below, and showMovie is true. The panel then
                // shows that car's name instead of the composed banners.
                if (lottery.banner_[0].type_ == 0 && lottery.banner_[0].contents_ == 52 && movieWait_ <= 0 && showMovie)
                {
                    apdat_.resGame_.DrawSeb(g, x, top, 83, 2);
                    data.CarData carData = apdat_.carData_[lottery.banner_[0].contents_];
                    names = carData.GetName(0);

                    // The movie object is created once and reused across frames, so its playback
                    // position carries over between calls.
                    if (movie_ == null)
                    {
                        movie_ = new game.Movie();
                    }

                    bool finished = movie_.Draw(g, x + 2 + 3, top + 9);

                    // When playback finishes, movieWait_ = 1 sends the next frames to the else
                    // branch. There it counts up modulo 120, so after 119 frames it wraps to 0 and
                    // the movie plays again.
                    if (finished)
                    {
                        movieWait_ = 1;
                    }

                    if (!carData.acquired_)
                    {
                        apdat_.DrawNew(g, x + 18, top + 12, 2, 1.005f);
                    }
                }
                else
                {
                    if (lottery.banner_[0].type_ == 0 && lottery.banner_[0].contents_ == 52)
                    {
                        movieWait_ = (movieWait_ + 1) % 120;
                    }

                    // The background frame is 1 when the lead banner is an item (type 3) and 0
                    // otherwise.
                    int sebFrame = (lottery.banner_[0].type_ == 3) ? 1 : 0;
                    apdat_.resGame_.DrawSeb(g, x, top, 83, sebFrame);
                    int balloonX = bannerX;
                    int balloonY = bannerY - 45;

                    // Draws each banner at the banner anchor plus its own x_/y_ offset. Car and
                    // item names are joined with tabs into names, and the tab-separated values
                    // become the <0>, <1> arguments of LT below.
                    for (int m = 0; m < lottery.banner_.Length; m++)
                    {
                        data.LimitedLotteryData.Banner banner = lottery.banner_[m];

                        if (banner.type_ == 0)
                        {
                            data.CarData car = apdat_.carData_[banner.contents_];
                            game.paint.PaintChara chara = new game.paint.PaintChara();

                            // Without a character index the car is drawn with an empty PaintChara.
                            if (banner.chara_ != -1)
                            {
                                chara = new game.paint.PaintChara(apdat_.characters_[banner.chara_], 5, -1, 0, -1);
                            }

                            // scale_ is a percentage further multiplied by 1.5. For example,
                            // scale_ 100 gives 1.5 and scale_ 60 gives 0.9.
                            float carScale = 1.5f * banner.scale_ / 100f;
                            int carX = bannerX + banner.x_;
                            int carY = bannerY + banner.y_;
                            g.PushMatrix(Matrix.ScaleTemporary(carScale, carScale, 0f, 0f));
                            // The coordinates are passed by ref, so the DrawCar and DrawNew calls
                            // use whatever values this call leaves. EndLocalCoordination and
                            // PopMatrix must follow in reverse order.
                            g.BeginLocalCoordination(ref carX, ref carY);
                            apdat_.DrawCar(g, carX, carY, new game.paint.PaintCar(car, 4, -1, -1, false, 0, 0, 0, 0), chara, 0, -1);

                            if (!car.acquired_)
                            {
                                apdat_.DrawNew(g, carX - 5, carY, 2, 0.67f);
                            }

                            g.EndLocalCoordination();
                            g.PopMatrix();

                            if (names.Length > 0)
                            {
                                names += "\t";
                            }

                            names += car.GetName(0);
                        }
                        else if (banner.type_ == 3)
                        {
                            data.ItemData itemData = apdat_.itemData_[banner.contents_];
                            data.ChipModel chipModel = null;

                            // Category 12 items are drawn as a chip model. The model index is
                            // taken from the second value of the item's first exec script.
                            if (itemData.category_ == 12)
                            {
                                chipModel = apdat_.chipModels_[itemData.execsScript_[0][1]];
                            }

                            float itemScale = 1.5f * banner.scale_ / 100f;
                            int itemX = bannerX + banner.x_;
                            int itemY = bannerY + banner.y_;

                            // Nudges chip models by footprint: 2x1 moves right 8, 1x2 moves left
                            // 8, and 1x1 moves up 8. Other sizes stay put.
                            if (chipModel != null)
                            {
                                if (chipModel.GetWidthNum() == 2 && chipModel.GetHeightNum() == 1)
                                {
                                    itemX += 8;
                                }

                                if (chipModel.GetWidthNum() == 1 && chipModel.GetHeightNum() == 2)
                                {
                                    itemX -= 8;
                                }

                                if (chipModel.GetWidthNum() == 1 && chipModel.GetHeightNum() == 1)
                                {
                                    itemY -= 8;
                                }
                            }

                            // Two matrices are pushed here, so two pops follow
                            // EndLocalCoordination.
                            g.PushMatrix(Matrix.ScaleTemporary(itemScale, itemScale, 0f, 0f));
                            g.PushMatrix(Matrix.TranslateTemporary(-15, -20));
                            g.BeginLocalCoordination(ref itemX, ref itemY);

                            if (chipModel != null)
                            {
                                apdat_.DrawChipModel(g, chipModel, itemX, itemY, false, chipModel.frame_, false, false);
                            }
                            else
                            {
                                apdat_.DrawIcon(g, itemX, itemY, itemData, true, false);
                            }

                            g.EndLocalCoordination();
                            g.PopMatrix();
                            g.PopMatrix();

                            // The new badge appears only for a chip model whose state_ is 0. It
                            // sits at a fixed spot near the banner anchor rather than at the
                            // item's position.
                            if (chipModel != null && chipModel.state_ == 0)
                            {
                                apdat_.DrawNew(g, bannerX + 11, bannerY, 2, 1f);
                            }

                            if (names.Length > 0)
                            {
                                names += "\t";
                            }

                            names += itemData.name_;
                        }
                        else if (banner.type_ == 2)
                        {
                            // A type 2 banner is a speech balloon holding fukidashi_. Its scale is
                            // the plain percentage, without the 1.5 factor used for cars and
                            // items.
                            Balloon balloon = new Balloon(lottery.fukidashi_, -15972869);
                            balloon.Scale = banner.scale_ / 100f;
                            balloon.Draw(g, balloonX + banner.x_, balloonY + banner.y_);
                        }
                    }

                    // A max_ of -1 means the stock balloon is not drawn. Otherwise remaining =
                    // max_ - stock_: with max_ 10 and stock_ 3 it reads 7, and at zero or below it
                    // shows the sold-out label in red.
                    if (lottery.max_ != -1)
                    {
                        if (lottery.banner_[0].type_ == 3)
                        {
                            data.ItemData limitedItem = apdat_.itemData_[lottery.banner_[0].contents_];
                            int remaining = lottery.max_ - limitedItem.stock_;
                            Balloon stockBalloon;

                            if (remaining > 0)
                            {
                                stockBalloon = new Balloon(LT(string.Empty, (long) remaining), -15972869);
                            }
                            else
                            {
                                stockBalloon = new Balloon(LT("品切れ"), Graphics.GetColorOfRGB(0xff, 0, 0));
                            }

                            stockBalloon.Draw(g, balloonX + 11, balloonY + 6);
                        }
                    }
                }

                // The default headline depends on whether the lead banner is a car or an item. A
                // non-empty lottery.text_ replaces both.
                string text = LT("あの<0>が<br>期間限定で登場!!");

                if (lottery.banner_[0].type_ == 3)
                {
                    text = LT("<0>が<br>お宝くじに登場!!");
                }

                if (lottery.text_.Length > 0)
                {
                    text = lottery.text_;
                }

                string[] lines = StringUtil.Split(text, "<br>");

                // A single line is wrapped in a 125x40 box, drawn first in black one pixel lower
                // as a shadow and then in red. Spacing is size - 16 = 4.
                if (lines.Length == 1)
                {
                    string line = LT(lines[0], names);
                    g.PushFont(0x10);
                    int spacing = size - 16;
                    int layoutWidth = 125;
                    int layoutHeight = 40;
                    TextLayout.Draw(g, line, textX + 2, textY - 5 + 1, layoutWidth, layoutHeight, Graphics.GetColorOfRGB(0, 0, 0), spacing, Graphics.VCENTER);
                    TextLayout.Draw(g, line, textX + 2, textY - 5, layoutWidth, layoutHeight, Graphics.GetColorOfRGB(0xe6, 0, 0x12), spacing, Graphics.VCENTER);
                    g.PopFont();
                }
                else
                {
                    // With two or more lines, only the first two are drawn. Each gets a black
                    // shadow offset by 2 px, then a bold red copy with a white outline, and the
                    // second line sits size (20) px lower.
                    string line1 = LT(lines[0], names);
                    string line2 = (1 < lines.Length) ? LT(lines[1], names) : null;
                    g.PushFont(0x10);
                    g.SetColor(0, 0, 0);

                    if (line1 != null)
                    {
                        g.DrawString(line1, textX + 2, textY + 2);
                    }

                    if (line2 != null)
                    {
                        g.DrawString(line2, textX + 2, textY + size + 2);
                    }

                    g.SetColor(0xe6, 0, 0x12);

                    if (line1 != null)
                    {
                        g.DrawStringBold(line1, textX, textY, Graphics.GetColorOfRGB(0xff, 0xff, 0xff));
                    }

                    if (line2 != null)
                    {
                        g.DrawStringBold(line2, textX, textY + size, Graphics.GetColorOfRGB(0xff, 0xff, 0xff));
                    }

                    g.PopFont();
                }

                // The year, month and day of lastDate_ are passed to LT as three tab-separated
                // arguments.
                int[] calendar = apdat_.GetCalendar(lottery.lastDate_, false);
                g.PushFont(9);
                g.SetColor(0, 0, 0);
                g.DrawStringBold(LT("抽選期間:<0>年<1>月<2>日まで", calendar[0] + "\t" + calendar[1] + "\t" + calendar[2]), textX + 5, top + windowHeight - 20, Graphics.GetColorOfRGB(0xff, 0xff, 0xff));
                g.PopFont();
                // The whole window becomes touch 54, carrying the lottery id. The gold notice
                // below uses the same touch kind with 1000 instead.
                surface.GameView.AddTouch(g, 54, x, top, windowWidth, windowHeight, lottery.id_, bririlin.unity.surface.TouchOption.Create(0x800));
            }
            else if (pack.type_ == 4)
            {
                data.ItemData saleItem = pack.Get<data.ItemData>();
                apdat_.resGame_.DrawSeb(g, x, top, 83, 1);

                // Item 0x67 has its own layout with three fixed chip models. Its text moves 17 px
                // right and 4 px down, and its line spacing grows to 22.
                if (saleItem.id_ == 0x67)
                {
                    int dollX = bannerX + 12;
                    int dollY = bannerY - 0x1a;
                    apdat_.DrawChipModel(g, apdat_.chipModels_[0xfc], dollX - 0x16, dollY - 8, true, 0, true, true);
                    apdat_.DrawChipModel(g, apdat_.chipModels_[0xfd], dollX + 0x16, dollY - 8, true, 0, true, true);
                    apdat_.DrawChipModel(g, apdat_.chipModels_[0xfb], dollX, dollY + 6, true, 0, true, true);
                    textX += 0x11;
                    textY += 4;
                    size += 2;
                    string title = LT("情熱のﾀﾞﾝｽ人形");
                    string subtitle = "NOW ON SALE!!";
                    g.PushFont(0x10);
                    g.SetColor(0, 0, 0);
                    g.DrawString(title, textX + 2, textY + 2);
                    g.DrawString(subtitle, textX + 2, textY + size + 2);
                    g.SetColor(0xe6, 0, 0x12);
                    g.DrawStringBold(title, textX, textY, Graphics.GetColorOfRGB(250, 0xf5, 100));
                    g.DrawStringBold(subtitle, textX, textY + size, Graphics.GetColorOfRGB(250, 0xf5, 100));
                    g.PopFont();
                    g.PushFont(8);
                    g.SetColor(0, 0, 0);
                    // This footnote is anchored to the bottom-right corner of the window, 8 px and
                    // 5 px inside it.
                    g.DrawStringBold(LT("※買うとカイロ社が立派になる"), (x + windowWidth) - 8, (top + windowHeight) - 5, Graphics.GetColorOfRGB(0xff, 0xff, 0xff), Graphics.BOTTOM | Graphics.RIGHT);
                    g.PopFont();
                }
                else
                {
                    apdat_.resGame_.DrawSeb(g, x + 0x16, top + 0x11, 81);
                    apdat_.resGame_.DrawSeb(g, x + 0x66, top + 10, 82);

                    // In Japanese the "limited" label is a half-scale image. Otherwise it is drawn
                    // as centred text: first a grey copy 2 px lower, then a bold yellow copy.
                    if (Jp())
                    {
                        g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0f, 0f));
                        apdat_.resGame_.DrawSeb(g, x + 46, top + 0x13, 148);
                        g.PopMatrix();
                    }
                    else
                    {
                        g.PushFont(0x12);
                        int labelX = x + 172;
                        int labelY = top - 2;
                        string limitedText = LT("限定１個！");
                        g.SetColor(64, 64, 64);
                        g.DrawText(limitedText, labelX - 50, labelY + 2, 100f, Graphics.HCENTER);
                        g.SetColor(0xff, 0xff, 82);
                        g.DrawTextBold(limitedText, labelX - 50, labelY, 100f, Graphics.GetColorOfRGB(110, 8, 8), Graphics.HCENTER);
                        g.PopFont();
                    }

                    game.DataPack[] billingGift = saleItem.GetBillingGift();
                    int[] saleCalendar = apdat_.GetCalendar(saleItem.saleLastDate_, false);
                    g.PushFont(9);
                    g.SetColor(0xff, 0xff, 0xff);
                    g.DrawString(saleItem.name_, x + 110, top + 14);
                    g.DrawString(LT("<0>年<1>月<2>日まで", saleCalendar[0] + "\t" + saleCalendar[1] + "\t" + saleCalendar[2]), x + 210, top + 0x18, Graphics.RIGHT);
                    g.PopFont();
                    // The displayed amount is the billing item's first provision value, plus 0x190
                    // when its provision type is "bonus".
                    system.billing.ui.BillingItem billingItem = system.billing.MyBilling.GetInstance().GetItem(saleItem.productId_);
                    int value = billingItem.GetProvisionValue(0);

                    if ((billingItem.GetProvisionType() == "bonus"))
                    {
                        value += 0x190;
                    }

                    // With no billing gifts, the amount is centred 62 px from the window's right
                    // edge. A medal and the discount label are then drawn at top + 150.
                    if (billingGift.Length == 0)
                    {
                        string valueText = LT(string.Empty, (long) value);
                        string discountText = LT("８割引!!");
                        textX = (x + windowWidth) - 62;
                        textY = top + 46;
                        g.PushFont(14);
                        g.SetColor(148, 81, 100);
                        g.DrawString(valueText, textX + 2, textY + 2, Graphics.HCENTER);
                        g.SetColor(0, 0, 0);
                        g.DrawStringBold(valueText, textX, textY, Graphics.GetColorOfRGB(0xf5, 0xf5, 0xf5), Graphics.HCENTER);
                        g.PopFont();
                        textY = top + 150;
                        apdat_.DrawMedal(g, textX - 28, textY - 5, 0.9f);
                        g.PushFont(0x16);
                        g.SetColor(0, 0, 0);
                        g.DrawString(discountText, textX + 2, textY + 2, Graphics.HCENTER);
                        g.SetColor(0xe6, 0, 0x12);
                        g.DrawStringBold(discountText, textX, textY, Graphics.GetColorOfRGB(250, 0xf5, 100), Graphics.HCENTER);
                        g.PopFont();
                    }
                    else
                    {
                        string giftValueText = LT(string.Empty, (long) value);
                        // With gifts, textX works out to x + 12. Text runs from 20 px right of
                        // that to 15 px before the game's right edge, and each gift row sits 16 px
                        // below the previous one, starting at top + 154.
                        textX = (x + windowWidth) - 62 - 150;
                        textY = (top + 46) + 2;
                        int giftTextX = textX + 20;
                        int width = (view_.GetGameWidth() - 15) - giftTextX;
                        apdat_.DrawMedal(g, textX, textY - 1, 0.5f);
                        g.PushFont(14);
                        g.SetColor(148, 81, 100);
                        g.DrawText(giftValueText, giftTextX + 2, textY + 2, width, 0);
                        g.SetColor(0, 0, 0);
                        g.DrawTextBold(giftValueText, giftTextX, textY, width, Graphics.GetColorOfRGB(0xf5, 0xf5, 0xf5), 0);
                        g.PopFont();
                        textY = (top + 150) + 4;

                        for (int n = 0; n < billingGift.Length; n++)
                        {
                            game.DataPack gift = billingGift[n];

                            // Only item gifts (type 4) are drawn. Other gift types are skipped
                            // without advancing the row.
                            if (gift.type_ == 4)
                            {
                                data.ItemData giftItem = gift.Get<data.ItemData>();
                                apdat_.DrawIcon(g, textX, textY - 1, giftItem, false, false);
                                string giftName = giftItem.name_;

                                // The count text is appended only when more than one item is
                                // given.
                                if (gift.num_ > 1)
                                {
                                    giftName = giftName + string.Empty + giftItem.GetNumText(gift.num_);
                                }

                                g.PushFont(14);
                                g.SetColor(148, 81, 100);
                                g.DrawText(giftName, giftTextX + 2, textY + 2, width, 0);
                                g.SetColor(0, 0, 0);
                                g.DrawTextBold(giftName, giftTextX, textY, width, Graphics.GetColorOfRGB(0xf5, 0xf5, 0xf5), 0);
                                g.PopFont();
                                textY += 0x10;
                            }
                        }
                    }
                }

                // The sale panel registers touch 53, carrying the item id.
                surface.GameView.AddTouch(g, 53, x, top, windowWidth, windowHeight, saleItem.id_, bririlin.unity.surface.TouchOption.Create(0x800));
            }
            else if (pack.type_ == 6)
            {
                // Lottery resources are loaded on first use and cached on apdat_, so later panels
                // skip the record read.
                if (apdat_.resLottery_ == null)
                {
                    apdat_.resLottery_ = new ResourceManager(null, null, null, null, null, null, null);
                    apdat_.resLottery_.Load(bririlin.unity.io.RecordStore.ReadRecord(1, 0x18), 3);
                }

                apdat_.resGame_.DrawSeb(g, x, top, 83, 1);
                data.PartsData goldParts = null;

                // Takes the first parts entry with rare_ 1 and type_ 1. If there is none,
                // goldParts stays null and is passed to DrawParts as is.
                foreach (data.PartsData parts in apdat_.partsData_)
                {
                    if (parts != null && parts.rare_ == 1 && parts.type_ == 1)
                    {
                        goldParts = parts;
                        break;
                    }
                }

                // Each rope shine holds five values: an active flag, an age, x, y and a y offset.
                // Active shines age by one each frame and are removed on reaching 10. The loop
                // runs backwards so RemoveAt does not skip the entry that slides into the freed
                // slot.
                for (int k = ropeShines_.Count - 1; k >= 0; k--)
                {
                    int[] shine = ropeShines_[k];

                    if (shine[0] == 1)
                    {
                        if ((shine[1] += 1) >= 10)
                        {
                            ropeShines_.RemoveAt(k);
                        }
                    }
                }

                // The clip keeps the three ropes inside the window, 4 px below its top and 3 px
                // above its bottom.
                g.PushClip(x, top + 4, windowWidth, windowHeight - 7);

                for (int rope = 0; rope < 3; rope++)
                {
                    apdat_.resLottery_.DrawSeb(g, ((x + 10) + (rope * 10)), top, 13, 5);
                    AddShineRopeEffect((x + 10) + (rope * 10), top + 5, windowHeight - 10, false);
                }

                g.PopClip();

                for (int k = 0; k < ropeShines_.Count; k++)
                {
                    int[] shine = ropeShines_[k];

                    if (shine[0] == 1)
                    {
                        int time = shine[1];
                        int shineX = shine[2];
                        int shineY = shine[3] - shine[4];
                        // Scale and alpha are both eased from the shine's age.
                        float scale = main.Util.Easing2(0f, 1f, 8f, time, 40f);
                        int alpha = main.Util.Easing2(0, 0xff, 8, time, 46);
                        g.PushMatrix(Matrix.Scale(scale, scale, 0f, 0f));
                        g.SetRenderMode(1, alpha, 0xff);
                        apdat_.resLottery_.DrawSeb(g, shineX, shineY, 6, 0);
                        g.SetRenderMode();
                        g.PopMatrix();
                    }
                }

                // This render mode applies only to image 11. The no-argument call comes before the
                // opaque frame and the gold parts are drawn over it.
                g.SetRenderMode(1, 128, 200);
                apdat_.resLottery_.DrawSeb(g, x + 150, top + 33, 11);
                g.SetRenderMode();
                apdat_.resLottery_.DrawSeb(g, x + 150, top + 33, 14, 2);
                apdat_.DrawParts(g, x + 150, (top + 33) - 6, goldParts, 0, 82, apdat_.GetDrawParts(false, false, true, false, true), true, false, -1);
                apdat_.resGame_.DrawSeb(g, x + 0x66, top + 10, 82);
                g.PushMatrix(Matrix.ScaleTemporary(0.5f, 0.5f, 0f, 0f));
                apdat_.resLottery_.DrawSebAnchor(g, (x + windowWidth) - 33, top + 5, 0x18, 2, Graphics.HCENTER);
                g.PopMatrix();
                // After the shift, textX = x + 110, so the layout width is (x + 214) - (x + 110) =
                // 104 and its height is size + 16 = 36.
                textX += 20;
                textY += 20;
                string goldText = LT("金色のくじが<br>増えてます!!");
                string[] goldLines = StringUtil.Split(goldText, "<br>");

                // Same one-line and two-line handling as the lottery headline. Here the lines are
                // drawn as split, without LT formatting per line.
                if (goldLines.Length <= 1)
                {
                    g.PushFont(0x10);
                    TextLayout.Draw(g, goldText, textX, textY + 1, ((x + windowWidth) - 10 - textX), size + 0x10, Graphics.GetColorOfRGB(0, 0, 0), size - 16, 0);
                    TextLayout.Draw(g, goldText, textX, textY, ((x + windowWidth) - 10 - textX), size + 0x10, Graphics.GetColorOfRGB(0xe6, 0, 0x12), size - 16, 0);
                    g.PopFont();
                }
                else
                {
                    string goldLine1 = goldLines[0];
                    string goldLine2 = goldLines[1];
                    g.PushFont(0x10);
                    g.SetColor(0, 0, 0);

                    if (goldLine1 != null)
                    {
                        g.DrawString(goldLine1, textX + 2, textY + 2);
                    }

                    if (goldLine2 != null)
                    {
                        g.DrawString(goldLine2, textX + 2, textY + size + 2);
                    }

                    g.SetColor(0xe6, 0, 0x12);

                    if (goldLine1 != null)
                    {
                        g.DrawStringBold(goldLine1, textX, textY, Graphics.GetColorOfRGB(0xff, 0xff, 0xff));
                    }

                    if (goldLine2 != null)
                    {
                        g.DrawStringBold(goldLine2, textX, textY + size, Graphics.GetColorOfRGB(0xff, 0xff, 0xff));
                    }

                    g.PopFont();
                }

                // This touch uses the same kind as the lottery panel, with the fixed value 1000.
                surface.GameView.AddTouch(g, 54, x, top, windowWidth, windowHeight, 0x3e8, bririlin.unity.surface.TouchOption.Create(0x800));
            }

            // Arrows appear only when pack is in dataList and the list holds at least two entries.
            if (dataList != null)
            {
                int index = dataList.IndexOf(pack);

                if (index != -1 && dataList.Count > 1)
                {
                    // (loopCounter_ % 20) / 5 steps through 0 to 3, changing every 5 frames. The
                    // left arrow at x moves left by that amount and the right arrow at x + 220
                    // moves right by it, so they pulse outward.
                    surface.GameView.AddTouch(g, 0x18, ((x - 10) + 10) - (((loopCounter_ % 20) / 5)), top + 46, apdat_.resCom_.seb[5], 3, 0x1a);
                    surface.GameView.AddTouch(g, 0x19, (x + 10) + windowWidth - 14 + (((loopCounter_ % 20) / 5)), top + 46, apdat_.resCom_.seb[5], 1, 0x1b);
                }
            }

            Graphics.SetOutlineWidth(outlineWidth);
        }

        /// <summary>
        /// Draws a grid of column x row cells, each 18 px high, with column widths taken from
        /// widths. widths and columnColors need at least column entries.
        /// </summary>
        private void DrawTable(Graphics g, int x, int y, int row, int column, int[] widths, int[] columnColors, int lineColor)
        {
            int height = 18;
            int offsetX = 0;

            for (int i = 0; i < column; i++)
            {
                for (int j = 0; j < row; j++)
                {
                    g.SetColor(lineColor);
                    // Row j is shifted up j px and column i left i px, so neighbouring borders
                    // overlap on a single line. For example, with widths {40, 60} the second
                    // column starts at x + 39.
                    g.DrawRect2(x + offsetX - i, y + (j * height) - j, widths[i], height);

                    // A column colour of -1 leaves that column unfilled. Otherwise the fill is
                    // inset 1 px inside the border.
                    if (columnColors[i] != -1)
                    {
                        g.SetColor(columnColors[i]);
                        g.FillRect((x + offsetX + 1) - i, y + (j * height) + 1 - j, widths[i] - 2, height - 2);
                    }
                }

                offsetX += widths[i];
            }
        }

        /// <summary>
        /// Same table, using the default border colour.
        /// </summary>
        private void DrawTable(Graphics g, int x, int y, int row, int column, int[] widths, int[] columnColors)
        {
            DrawTable(g, x, y, row, column, widths, columnColors, Graphics.GetColorOfRGB(250, 220, 180));
        }

        /// <summary>
        /// Counts, per group, how many assigned characters pass Check(4L) (index 0) and how many do
        /// not (index 1).
        /// </summary>
        private int[][] GetGroupAssignInfo()
        {
            // The array is created once, sized to apdat_.groups_.Length, and reused. Callers
            // receive the same object, and the next call overwrites it.
            if (groupAssignCounts_ == null)
            {
                groupAssignCounts_ = new int[apdat_.groups_.Length][] ;

                for (int i = 0; i < groupAssignCounts_.Length; i++)
                {
                    groupAssignCounts_[i] = new int[2];
                }
            }

            main.Util.ArrayInit(groupAssignCounts_, 0);
            int[][] counts = groupAssignCounts_;

            // list2_ holds a group index per slot, or -1 for none, and list1_ holds the character
            // index for the same slot. The two are read in parallel.
            for (int j = 0; j < list2_.Length; j++)
            {
                if (list2_[j] == -1)
                {
                    continue;
                }

                int group = list2_[j];
                data.Character chara = apdat_.characters_[list1_[j]];

                if (chara.Check(4L))
                {
                    counts[group][0]++;
                }
                else
                {
                    counts[group][1]++;
                }
            }

            return counts;
        }


        private void TYPE_CHINDON_Init()
        {
            // Hands the chindon screen its init, update and draw delegates through a new Process.
            process_ = new Process(new Process.Init(InitChindon), new Process.Update(ProChindon), new Process.Draw(DrawChindon));
        }

        /// <summary>
        /// Collects coin sets that have an item id into ary1_. It adds their counts to value1_ and
        /// their billing provision values to value2_.
        /// </summary>
        private void TYPE_MARKET_RIREKI_Init()
        {
            system.coin.MyCoin coin = system.coin.MyCoin.GetInstance();
            system.billing.MyBilling billing = system.billing.MyBilling.GetInstance();
            System.Collections.Generic.List<system.coin.ui.CoinSet> coinList = coin.GetCoinList();
            ary1_ = new java.util.Vector();

            for (int i = 0; i < coinList.Count; i++)
            {
                system.coin.ui.CoinSet set = coinList[i];

                if (set.ItemId == -1)
                {
                    continue;
                }

                system.billing.ui.BillingItem item = billing.GetItem(set.ItemId);
                // value1_ and value2_ are added to, not reset, so they must start at zero for the
                // totals to be correct.
                value1_ += (int) set.Num;
                value2_ += item.GetProvisionValue(0);
                ary1_.Add(coinList[i]);
            }
        }

        private static void TYPE_BUY_BILLING_ITEM_Init()
        {
            // ReSharper disable once UnusedVariable
            var bririlinService = system.BririlinService.GetInstance();
            // ReSharper disable once UnusedVariable
            var instance = system.billing.MyBilling.GetInstance();
        }

        private void TYPE_BILLING_ERR_Init()
        {
            string text;

            // APPLI_TYPE 0 gets a three-line message. Any other value gets a single localized
            // block.
            if (bririlin.common.cfg.Config.APPLI_TYPE == 0)
            {
                text = LT("通信を許可し電波を確認して再起動してください。") + "\n" + LT("おまかせロック等をご利用の方は解除をご確認ください。") + "\n" + LT("ｷｯｽﾞiﾓｰﾄﾞﾌｨﾙﾀ設定中は一部機能がご利用頂けません。");
            }
            else
            {
                text = system.BririlinText.LT("通信を許可し電波を確認して再起動してください。\n通信OFFの場合は一部の機能がご利用頂けない場合がございます。");
            }

            // The layout is sized 166x124 with 6 px line spacing. Flush is called after SetText.
            textLay_ = new TextLayout();
            textLay_.SetSize(166f, 124f);
            textLay_.SetLineSpace(6);
            textLay_.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
            textLay_.SetText(text);
            textLay_.Flush();
        }

        private bool TYPE_MARKET_NOTES_Init()
        {
            // Builds the terms-page address from the debug flag, platform (3 takes the first
            // branch), language and PID.
            string url = (bririlin.common.cfg.Config.DEBUG) ? "http://test.portal.example/" : "http://portal.example/";

            if (main.AppData.GetPlatform() == 3)
            {
                if (Language.Japanese())
                {
                    url = url + "iphone/policy/app_gm" + bririlin.common.cfg.Config.PID + "_kiyaku.html";
                }
                else
                {
                    url = url + "iphone/en/policy/app_gm" + bririlin.common.cfg.Config.PID + "_kiyaku.html";
                }
            }
            else if (Language.Japanese())
            {
                url = url + "android/policy/app_gm" + bririlin.common.cfg.Config.PID + "_kiyaku.html";
            }
            else
            {
                url = url + "android/en/policy/app_gm" + bririlin.common.cfg.Config.PID + "_kiyaku.html";
            }

            // A failed browser open pushes an error dialog. Either way, the result of Pop is
            // returned.
            if (!Canvas.OpenBrowser(url))
            {
                base.Push(MakeDialog(system.BririlinText.LT("通信に失敗しました")));
            }

            return base.Pop();
        }

        private void TYPE_BOX_OPEN_Init()
        {
            apdat_.PlayJingle(5, 20);
        }

        /// <summary>
        /// Sets up the new-entry screen: the circuit from entry_.GetCircuit(-1), one chart image,
        /// six event resource slots with event id 2 selected by SetEvent(0), jingle 5, and the
        /// default car and driver written into car_ and chara_.
        /// </summary>
        private void TYPE_NEW_ENTRY_Init()
        {
            circuit_ = entry_.GetCircuit(-1);
            imgCircuits_ = new Image[1][] ;
            imgCircuits_[0] = new Image[] { circuit_.GetChart(false) };
            resEvents_ = new ResourceManager[6];
            eventIds_ = new int[] { 2 };
            SetEvent(0);
            jingle_ = 5;
            GetDefaultCarDriver(out car_, out chara_);
        }

        /// <summary>
        /// Builds the friend-aub editor state: the indices of non-null bonus data, current
        /// assignments, and bonus values, then runs event 0x1a2 the first time.
        /// </summary>
        private void TYPE_FRIENDAUB_EDIT_Init()
        {
            apdat_.ClearTouchGuide(0x17);
            java.util.Vector bonusIds = new java.util.Vector();

            for (int i = 0; i < apdat_.aubBonusData_.Length; i++)
            {
                if (apdat_.aubBonusData_[i] != null)
                {
                    bonusIds.Add(new java.lang.JInteger(i));
                }
            }

            // list1_ holds only the indices of non-null bonuses, so its positions do not match
            // aubBonusData_ positions.
            list1_ = main.Util.IntegerVectorToIntAry(bonusIds);
            list2_ = new int[apdat_.aubItemData_.Length];

            // One saved value per aub item, read from save ints starting at 0x65. The save array
            // must reach 0x65 plus the item count.
            for (int j = 0; j < list2_.Length; j++)
            {
                list2_[j] = apdat_.save_.ints[0x65 + j];
            }

            // flist1_ is indexed by bonus index, not by list1_ position, so null entries leave 0.
            flist1_ = new float[apdat_.aubBonusData_.Length];

            for (int k = 0; k < apdat_.aubBonusData_.Length; k++)
            {
                if (apdat_.aubBonusData_[k] != null)
                {
                    flist1_[k] = apdat_.aubBonusData_[k].GetValue();
                }
            }

            selects_ = new int[] { 0, 0 };
            ary1_ = new java.util.Vector();

            if (!apdat_.CheckAlreadyEvent(0x1a2))
            {
                apdat_.ExecEvent(0x1a2, null, null);
            }
        }

        private void TYPE_FRIENDAUB_GET_Init()
        {
            // Uses the same event setup as the new-entry screen: six slots, event 2 selected,
            // jingle 5.
            resEvents_ = new ResourceManager[6];
            eventIds_ = new int[] { 2 };
            SetEvent(0);
            jingle_ = 5;
        }

        private void TYPE_LICENSE_ACQUIRE_Init()
        {
            // The image set is chosen by license_.Check(2L). Both choices load the same record (1,
            // 0x1c).
            if (license_.Check(2L))
            {
                apdat_.resSociety_ = new ResourceManager("img0.inf", null, null, null, null, null, null).SetRecordNameBits(0);
                apdat_.resSociety_.Load(bririlin.unity.io.RecordStore.ReadRecord(1, 0x1c), 3);
            }
            else
            {
                apdat_.resSociety_ = new ResourceManager("img1.inf", null, null, null, null, null, null).SetRecordNameBits(0);
                apdat_.resSociety_.Load(bririlin.unity.io.RecordStore.ReadRecord(1, 0x1c), 3);
            }

            apdat_.PlayJingle(5, 20);
        }

        private void TYPE_USE_CHARA_TOOL_Init()
        {
            java.util.Vector itemIds = new java.util.Vector();

            foreach (data.ItemData item in apdat_.useItemData_)
            {
                if (item == null)
                {
                    continue;
                }

                // Keeps items that have stock and either useType_ 0, or useType_ 2 when chara_
                // passes Check(4L).
                if (((item.useType_ != 0) && ((item.useType_ != 2) || !chara_.Check(4L))) ||
                    (item.GetStock() <= 0))
                {
                    continue;
                }

                itemIds.Add(new java.lang.JInteger(item.id_));
            }

            list1_ = main.Util.IntegerVectorToIntAry(itemIds);
            // page_ must be a valid index into the filtered list1_ before this line runs.
            itemData_ = apdat_.itemData_[list1_[page_]];
        }

        private void TYPE_TECH_UPGRADE_Init()
        {
            java.util.Vector techIds = new java.util.Vector();

            foreach (data.TechnologyData tech in apdat_.technologyData_)
            {
                // Lists technologies still below their level limit. page_ is set to the position
                // of technology_ if it is among them; otherwise page_ keeps its previous value.
                if (tech == null || tech.level_ >= tech.GetLevelLimit(null))
                {
                    continue;
                }

                techIds.Add(new java.lang.JInteger(tech.id_));

                if ((object) technology_ != tech)
                {
                    continue;
                }

                page_ = techIds.Size() - 1;
            }

            list1_ = main.Util.IntegerVectorToIntAry(techIds);
        }
    }
}
