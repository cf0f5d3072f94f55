/*
 * Per-frame update handlers for the menu, dialog, training and repair screens of SubForm; each
 * call handles one frame and returns a bool that the form manager receives. Most handlers first
 * read the result of a dialog they pushed on an earlier frame and kept in dialog_, then ask
 * FrameMenu for a choice: null means nothing was picked, otherwise element 0 is the item id and
 * element 1 is a flag tested against zero. A choice either returns at once with the result of a
 * Push or Pop, which leaves this menu open, or does its action and then calls
 * apdat_.RemoveAllMenuForms. The training handler is a small state machine on mode_ and frame_:
 * mode 0 picks a training, computes the gains and queues a ReserveTask, and modes 1 and 2 play a
 * timed animation whose final confirm applies the task.
 */
using System;
using bririlin.unity;
using bririlin.unity.form;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.common;
using bririlin.common.cfg;
using data;
using main;
using system;
using system.form;
using game;
using game.factory;
using system.friend.ui;

namespace form
{
    public partial class SubForm : MyFormBase , java.lang.JRunnable
    {
        private bool TYPE_SYSTEM_MENU_Update()
        {
            // A dialog pushed on an earlier frame is checked here. result_ 0 with dialogId_ 237
            // opens the site and then carries on with the menu, result_ 0 on any other dialog
            // removes every form, and any other result just clears dialog_.
            if (dialog_ != null)
            {
                if (dialog_.result_ == 0)
                {
                    if (dialog_.dialogId_ == 237)
                    {
                        dialog_ = null;
                        Canvas.OpenBrowser(Config.URL_SITE);
                    }
                    else
                    {
                        return formMan_.RemoveAllForms();
                    }
                }
                dialog_ = null;
            }
            // Null means no item was picked this frame, so control skips to the soft-label check
            // at the end.
            int[] chosen = FrameMenu();
            if (chosen != null)
            {
                int item = chosen[0];
                if (item == 1)
                {
                    Push(new SubForm(11));
                }
                else if (item == 2)
                {
                    Push(new SubForm(9));
                }
                else if (item == 3)
                {
                    // The guide address depends on the platform and the language. For example,
                    // platform 2 with code "zh-cn" gives ".../android/en/howto/howto_gm" + PID +
                    // "_sc.html", while a code starting with "ja" gives
                    // ".../android/howto/howto_gm" + PID + ".html" with no suffix.
                    string url = "http://game-guide.example/" + (AppData.GetPlatform() == 2 ? "android" : "iphone");
                    string langCode = Language.GetLanguageCode().ToLower();
                    if (langCode == null || langCode.Length <= 0 || langCode.StartsWith("ja"))
                    {
                        url += ("/howto/howto_gm" + Config.PID);
                    }
                    else
                    {
                        url += ("/en/howto/howto_gm" + Config.PID);
                        // "zh-cn" must be tested before the plain "zh" prefix, because "zh-cn"
                        // also starts with "zh". In the other order, simplified Chinese would get
                        // the "_tc" page.
                        if (langCode.StartsWith("zh-cn"))
                        {
                            url += "_sc";
                        }
                        else if (langCode.StartsWith("zh"))
                        {
                            url += "_tc";
                        }
                        else if (langCode.StartsWith("ko"))
                        {
                            url += "_kr";
                        }
                        else
                        {
                            url += "_en";
                        }
                    }
                    Canvas.OpenBrowser(url + ".html");
                }
                else
                {
                    if (item == 5)
                    {
                        // The dialog is kept in dialog_ so that the block at the top of this
                        // method reads its answer on a later frame. Returning here keeps the
                        // system menu open under it.
                        dialog_ = MakeDialog(LT("ゲームを終了します"), BUTTONSTR_HAI_IIE, 1);
                        return Push(dialog_);
                    }
                    if (item == 9)
                    {
                        // The current form is replaced by the title form, and the method returns
                        // without the usual RemoveAllMenuForms call.
                        return formMan_.ChangeCurrentForm(apdat_.frmTitle_, false);
                    }
                    if (item == 30)
                    {
                        Push(FriendData.GetInstance().GetCurrentForm());
                    }
                    else if (item == 33)
                    {
                        Push(new SpForm());
                    }
                    else if (item == 34)
                    {
                        Canvas.OpenBrowser("https://twitter.com/example_studio");
                        apdat_.SaveGame(false, true);
                    }
                }
                // Every choice that did not return above ends here, including item ids with no
                // branch, which only close the menus.
                return apdat_.RemoveAllMenuForms();
            }
            // With nothing picked, soft label 11 opens the site and leaves the menus open.
            if (apdat_.IsPushSoftLabel(11))
            {
                Canvas.OpenBrowser(Config.URL_SITE);
                return true;
            }
            return true;
        }

        private bool TYPE_GRANDPRIX_MENU_Update()
        {
            // Item 14 switches the game form into program mode and item 15 pushes a type-21 form.
            // Any choice, known or not, then closes the menus.
            int[] chosen = FrameMenu();
            if (chosen != null)
            {
                int item = chosen[0];
                if (item == 14)
                {
                    apdat_.frmGame_.ProgramMode();
                }
                else if (item == 15)
                {
                    Push(new SubForm(21));
                }
                return apdat_.RemoveAllMenuForms();
            }
            return true;
        }

        private bool TYPE_OFFICE_MENU_Update()
        {
            int[] chosen = FrameMenu();
            if (chosen != null)
            {
                int item = chosen[0];
                if (item == 19)
                {
                    // arg1_ is set before Push, so the value is in place before the new form's
                    // first update.
                    SubForm memberList = new SubForm(TYPE_MEMBERLIST);
                    memberList.arg1_ = -1;
                    Push(memberList);
                }
                else if (item == 29)
                {
                    Push(new SubForm(TYPE_BUILD_LIST));
                }
                else if (item == 22)
                {
                    Push(new SubForm(22));
                }
                else if (item == 28)
                {
                    Push(new SubForm(107));
                }
                else if (item == 31)
                {
                    Push(new SubForm(TYPE_FRIENDAUB_EDIT));
                }
                else if (item == 4)
                {
                    Push(new SubForm(14));
                }
                // Each recognised item pushes its form first, and then the whole menu stack is
                // closed, as for unknown ids.
                return apdat_.RemoveAllMenuForms();
            }
            return true;
        }

        private bool TYPE_RACE_MENU_Update()
        {
            // A dialog_ answered with 0 is the one pushed for item 21. The race is ended through
            // Goal(true) and only this menu is popped, so other open forms stay.
            if (dialog_ != null)
            {
                if (dialog_.result_ == 0)
                {
                    apdat_.frmRace_.Goal(true);
                    return Pop();
                }
                dialog_ = null;
            }
            int[] chosen = FrameMenu();
            if (chosen != null)
            {
                int item = chosen[0];
                // Item 32 refuses to act when this flag is 0.
                int enabled = chosen[1];
                if (item == 2)
                {
                    Push(new SubForm(9));
                }
                else if (item == 3)
                {
                    // Unlike the system menu, this guide address is never localised: it always
                    // uses the path without a language prefix or suffix.
                    Canvas.OpenBrowser("http://game-guide.example/" + (AppData.GetPlatform() == 2 ? "android" : "iphone") + "/howto/howto_gm" + Config.PID + ".html");
                }
                else
                {
                    if (item == 21)
                    {
                        dialog_ = MakeDialog(LT("レースを棄権します"), BUTTONSTR_HAI_IIE, 1);
                        return Push(dialog_);
                    }
                    if (item == 32)
                    {
                        if (enabled == 0)
                        {
                            // Returning the Push here shows the message and keeps the race menu
                            // open. Skip mode is set only when the flag is nonzero.
                            return Push(LT("優勝済みのレースだけ\n早送り出来ます"));
                        }
                        apdat_.frmRace_.SetSkipMode(true);
                    }
                }
                return apdat_.RemoveAllMenuForms();
            }
            // The NUM0 key check runs only on frames where no item was picked.
            if (canvas_.CheckKeyPulse(KeyCode.NUM0))
            {
                return Push(new DebugForm());
            }
            return true;
        }

        private bool TYPE_MAIN_MENU_Update()
        {
            // The dialog's result is read and dialog_ is cleared in the same step, so each answer
            // is handled once. Only -1 closes the menus; any other answer falls through to normal
            // menu handling.
            if (dialog_ != null)
            {
                int result = dialog_.result_;
                dialog_ = null;
                if (result == -1)
                {
                    return apdat_.RemoveAllMenuForms();
                }
            }
            int[] chosen = FrameMenu();
            if (chosen != null)
            {
                int item = chosen[0];
                int enabled = chosen[1];
                // Items 26, 15, 17, 10 and 16 do their action and then close the menus at the end.
                // Items 14, 11, 18 and 0 return at once.
                if (item == 26)
                {
                    Push(new SubForm(TYPE_BUILD));
                }
                else if (item == 14)
                {
                    return Pop();
                }
                else if (item == 15)
                {
                    Push(new SubForm(21));
                }
                else if (item == 11)
                {
                    // A submenu opens 24 units right of this menu, level with the selected row: y_
                    // + MENU_ROW_H * select_. For example, select_ 2 puts it two row heights below
                    // y_. Returning the Push keeps this menu open beneath it.
                    return Push(new SubForm(TYPE_OFFICE_MENU, x_ + 24, y_ + MENU_ROW_H * select_));
                }
                else if (item == 16)
                {
                    if (enabled == 0)
                    {
                        return Push(MakeDialog(LT("開催予定のレースが\nありません")));
                    }
                    // entryData_ may hold null slots, which add nothing to the total.
                    int entryCount = 0;
                    for (int j = 0; j < apdat_.entryData_.Length; ++j)
                    {
                        if (apdat_.entryData_[j] != null)
                        {
                            entryCount += apdat_.entryData_[j].entryCount_;
                        }
                    }
                    // With no entries at all, the garage decides what happens. An empty garage
                    // runs event 221 and closes the menus. Cars that are present but none with
                    // state_ 0 run event 222 and keep the menu open. For example, three cars all
                    // with state_ 1 give total 3 and count 0, so event 222 runs.
                    if (entryCount == 0)
                    {
                        int total = 0;
                        int count = 0;
                        for (int k = 0; k < apdat_.garage_.Count; ++k)
                        {
                            if (apdat_.garage_[k].state_ == 0)
                            {
                                ++count;
                            }
                            ++total;
                        }
                        if (total == 0)
                        {
                            apdat_.ExecEvent(221, null, null);
                            return apdat_.RemoveAllMenuForms();
                        }
                        if (count == 0)
                        {
                            apdat_.ExecEvent(222, null, null);
                            return true;
                        }
                    }
                    // Once the garage checks pass, or when entries already exist, save slot 22
                    // chooses the path: -1 opens the entry list, any other value goes straight to
                    // program mode.
                    if (apdat_.save_.ints[22] == -1)
                    {
                        Push(new SubForm(TYPE_ENTRY_LIST));
                    }
                    else
                    {
                        apdat_.frmGame_.ProgramMode();
                    }
                }
                else if (item == 10)
                {
                    if (enabled == 0)
                    {
                        return Push(MakeDialog(LT("研究出来る物がありません")));
                    }
                    Push(new SubForm(TYPE_RESEARCH));
                }
                else if (item == 17)
                {
                    Push(new SubForm(TYPE_GARAGE_LIST));
                }
                else if (item == 18)
                {
                    return Push(new SubForm(TYPE_TALENT_MENU, x_ + 24, y_ + MENU_ROW_H * select_));
                }
                else if (item == 0)
                {
                    return Push(new SubForm(TYPE_SYSTEM_MENU, x_ + 24, y_ + MENU_ROW_H * select_));
                }
                return apdat_.RemoveAllMenuForms();
            }
            // Soft label 7 pushes the same type-11 form as system-menu item 1 and then closes the
            // menus.
            if (apdat_.IsPushSoftLabel(7))
            {
                Push(new SubForm(11));
                return apdat_.RemoveAllMenuForms();
            }
            return true;
        }

        private bool TYPE_DIALOG_Update()
        {
            // frame_ advances on every call in both branches, before any early return.
            ++frame_;
            // A non-null dialogExtension_ selects a two-button dialog tied to an item and a medal
            // price in value2_. Otherwise this is a plain dialog over selectButtons_.
            if (dialogExtension_ != null)
            {
                if (dialog_ != null)
                {
                    // dialog_ here is the medal-shortage dialog pushed below. Answering -1 closes
                    // this dialog too. Any other answer sets switch1_, and from then on each frame
                    // returns early while TapjoyForm.AcquireBalance() returns true.
                    if (dialog_.result_ == -1)
                    {
                        return Pop();
                    }
                    switch1_ = true;
                    dialog_ = null;
                }
                if (switch1_ && TapjoyForm.AcquireBalance())
                {
                    return true;
                }
                int itemId = dialogExtension_[0];
                if (textLay_ != null)
                {
                    textLay_.Frame();
                }
                // The two buttons wrap. Adding 2 before the modulo keeps the value non-negative,
                // because C# % keeps the sign of a negative left operand; for example, LEFT from 0
                // gives (0 - 1 + 2) % 2 = 1.
                if (canvas_.CheckKeyRepeat(KeyCode.RIGHT))
                {
                    select_ = (select_ + 1) % 2;
                    return true;
                }
                if (canvas_.CheckKeyRepeat(KeyCode.LEFT))
                {
                    select_ = (select_ - 1 + 2) % 2;
                    return true;
                }
                if (canvas_.CheckKeyPulse(KeyCode.A))
                {
                    // A price of 0 has no cancel button. Button 0 pushes the treasure shop with
                    // arg1_ 1, any other button calls ShowOfferwall, and both then Pop(0).
                    if (value2_ == 0)
                    {
                        if (select_ == 0)
                        {
                            SubForm shop = new SubForm(TYPE_TREASURE_SHOP);
                            shop.arg1_ = 1;
                            Push(shop);
                        }
                        else
                        {
                            TapjoyForm.ShowOfferwall();
                        }
                        return Pop(0);
                    }
                    // With a price, button 1 cancels. Button 0 checks the medals: a shortage keeps
                    // the new dialog in dialog_ so the block above sees its answer. Otherwise the
                    // medals are spent, a gift form is pushed for the item id taken from
                    // dialogExtension_[0], with value1_ as its option, and this dialog pops.
                    if (select_ == 1)
                    {
                        return Pop();
                    }
                    if (!apdat_.CheckMedal(value2_))
                    {
                        dialog_ = MakeDialog(LT("GPメダルが不足しています"), 2, value2_);
                        return Push(dialog_);
                    }
                    apdat_.SubMedal(value2_, 19, 4, new int[0]);
                    SubForm gift = new SubForm(TYPE_WAIRO_GIFT);
                    gift.data_ = new DataPack(apdat_.itemData_[itemId]).SetOption(value1_);
                    Push(gift);
                    return Pop(0);
                }
                else if (apdat_.IsPushSoftLabel(3))
                {
                    return Pop();
                }
            }
            else
            {
                if (canvas_.CheckKeyRepeat(KeyCode.RIGHT))
                {
                    // This wraps the same way as above but over selectButtons_.Length buttons.
                    select_ = (select_ + 1) % selectButtons_.Length;
                    return true;
                }
                if (canvas_.CheckKeyRepeat(KeyCode.LEFT))
                {
                    select_ = (select_ - 1 + selectButtons_.Length) % selectButtons_.Length;
                    return true;
                }
                // When Config.DEBUG_CMD is set, holding Z confirms every frame, not only on a
                // press of A.
                if (canvas_.CheckKeyPulse(KeyCode.A) || (Config.DEBUG_CMD && canvas_.CheckKeyState(KeyCode.Z)))
                {
                    // result_ is set before the pop, so a parent keeping this form in its dialog_
                    // reads the chosen button index on its next update. Type 16 with button 0 also
                    // opens the site.
                    result_ = select_;
                    formMan_.Pop();
                    if (type_ == 16 && result_ == 0)
                    {
                        Canvas.OpenBrowser(Config.URL_SITE);
                    }
                    return true;
                }
                else if (apdat_.IsPushSoftLabel(3))
                {
                    // Cancelling through soft label 3 pops without touching result_.
                    formMan_.Pop();
                }
            }
            return true;
        }

        private bool TYPE_TRAINING_Update()
        {
            // Dialog 112 is the energy-refill offer made on the E key further down. Its medal
            // price was stored in arg1_, so answering 0 spends that amount, fills energy to the
            // maximum and runs event 434 with the character's name.
            if (dialog_ != null)
            {
                if (dialog_.dialogId_ == 112 && dialog_.result_ == 0)
                {
                    apdat_.SubMedal(dialog_.arg1_, 15, 4, new int[0]);
                    chara_.energy_ = chara_.GetEnergyMax();
                    apdat_.ExecEvent(434, chara_.name_, null);
                }
                dialog_ = null;
            }
            // Energy is brought up to date every frame, before any cost or stamina check reads it.
            chara_.UpdateEnergy();
            if (mode_ == 0)
            {
                if (type_ == TYPE_TRAINING)
                {
                    ScrollControl(list1_.Length, 5);
                    // page_ cycles through list3_, which holds indices into apdat_.characters_.
                    // When the shown character changes, value4_ records its energy before
                    // UpdateEnergy runs for it.
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT))
                    {
                        page_ = (page_ - 1 + list3_.Length) % list3_.Length;
                    }
                    else if (canvas_.CheckKeyRepeat(KeyCode.RIGHT))
                    {
                        page_ = (page_ + 1 + list3_.Length) % list3_.Length;
                    }
                    if (chara_ != apdat_.characters_[list3_[page_]])
                    {
                        chara_ = apdat_.characters_[list3_[page_]];
                        value4_ = chara_.energy_;
                        chara_.UpdateEnergy();
                    }
                    // Each of these events fires at most once, guarded by CheckAlreadyEvent, and
                    // 442 is considered only once 361 has already run. Event 442 also needs
                    // entryData_[22] to have state_ 1 and a nonzero highRank_.
                    if (!apdat_.CheckAlreadyEvent(361) && chara_.Check(4L))
                    {
                        apdat_.ExecEvent(361, null, null);
                    }
                    else if (!apdat_.CheckAlreadyEvent(442))
                    {
                        EntryData entry = apdat_.entryData_[22];
                        if (entry.state_ == 1 && entry.highRank_ != 0)
                        {
                            apdat_.ExecEvent(442, entry.GetName(false, -1), null);
                        }
                    }
                    if (canvas_.CheckKeyPulse(KeyCode.A))
                    {
                        // A -1 in list1_ is an empty slot and ignores A. The checks run in order:
                        // money, then the Check(8L) block for negative-cost trainings, then
                        // stamina. The two event branches store the character id in save slot 8
                        // before running.
                        if (list1_[select_] != -1)
                        {
                            TrainingData training = apdat_.trainingData_[list1_[select_]];
                            if (!apdat_.CheckMoney(training.GetCost(chara_)))
                            {
                                return Push(LT("お金が足りません"), 0, training.GetCost(chara_));
                            }
                            if (training.cost_ < 0 && chara_.Check(8L))
                            {
                                apdat_.save_.ints[8] = chara_.id_;
                                apdat_.ExecEvent(435, null, null);
                                return true;
                            }
                            if (chara_.energy_ < training.stamina_)
                            {
                                apdat_.save_.ints[8] = chara_.id_;
                                apdat_.ExecEvent(180, null, null);
                                return true;
                            }
                            // Only a positive cost_ is reported and charged. A negative cost_
                            // charges nothing and later becomes the amount shown in value3_.
                            if (0 < training.cost_)
                            {
                                apdat_.AddReport(1, 2, training.GetCost(chara_));
                                apdat_.SubMoney(training.GetCost(chara_), true);
                                formMan_.DrawAllForms();
                            }
                            // Setting mode_ 1 starts the animation branch on the next call. All
                            // results are computed below in this same call.
                            mode_ = 1;
                            frame_ = 0;
                            bool bigBonus = false;
                            // A big bonus is forced when save slot 34, which counts paid trainings
                            // and is incremented below, equals 2 at this point. Otherwise the
                            // chance comes from slot 35: 20, 30, 40 or 50 for 2, 3, 4 or 5 and
                            // more, and 0 below 2.
                            if (training.cost_ > 0)
                            {
                                if (apdat_.save_.ints[34] == 2)
                                {
                                    bigBonus = true;
                                }
                                int entryCount = apdat_.save_.ints[35];
                                int per = 0;
                                if (entryCount >= 5)
                                {
                                    per = 50;
                                }
                                else if (entryCount >= 4)
                                {
                                    per = 40;
                                }
                                else if (entryCount >= 3)
                                {
                                    per = 30;
                                }
                                else if (entryCount >= 2)
                                {
                                    per = 20;
                                }
                                // Tension scales the chance: 0 removes it, 1 halves it, 3 gives
                                // 120%, 4 gives 150%, and 2 leaves it unchanged. For example, slot
                                // 35 at 4 with tension 4 gives 40 * 150 / 100 = 60, so a roll
                                // below 60 sets the bonus.
                                if (chara_.tension_ == 0)
                                {
                                    per = 0;
                                }
                                if (chara_.tension_ == 1)
                                {
                                    per = per * 50 / 100;
                                }
                                if (chara_.tension_ == 3)
                                {
                                    per = per * 120 / 100;
                                }
                                if (chara_.tension_ == 4)
                                {
                                    per = per * 150 / 100;
                                }
                                if (Util.Random(100) < per)
                                {
                                    bigBonus = true;
                                }
                            }
                            // Any aura level other than -1 cancels the big bonus and calls
                            // UseAura(0). A nonzero useAuraType_ asks for skill 114 among the
                            // character's group mates, and a non-null result in trainingCheer_
                            // also cancels it. All of this must happen before GetTrainingUpStatus
                            // reads bigBonus.
                            if (chara_.auraLevel_ != -1)
                            {
                                bigBonus = false;
                                chara_.UseAura(0);
                            }
                            if (chara_.useAuraType_ != 0)
                            {
                                Group group = apdat_.groups_[chara_.GetGroup()];
                                System.Collections.Generic.List<Character> others = new System.Collections.Generic.List<Character>();
                                foreach (Character member in group.GetMembers())
                                {
                                    if (member != chara_)
                                    {
                                        others.Add(member);
                                    }
                                }
                                trainingCheer_ = apdat_.SetPutSkillTrigger(group, others.ToArray(), new int[] { 114 });
                                if (trainingCheer_ != null)
                                {
                                    bigBonus = false;
                                }
                            }
                            list2_ = apdat_.GetTrainingUpStatus(training, chara_, bigBonus, trainingCheer_, out trainingBigBonus_);
                            value3_ = 0;
                            // Negative-cost trainings yield value3_ = -GetCost(chara_), scaled by
                            // AURAPARAM[level][2] / 100 when useAuraType_ is 0 or a cheer fired,
                            // and a cheer forces level 0. For example, a cost of -200 with a
                            // factor of 150 gives 200 * 150 / 100 = 300.
                            if (training.cost_ < 0)
                            {
                                value3_ = -training.GetCost(chara_);
                                if (chara_.useAuraType_ == 0 || trainingCheer_ != null)
                                {
                                    int level = chara_.useAuraLevel_;
                                    if (trainingCheer_ != null)
                                    {
                                        level = 0;
                                    }
                                    value3_ = value3_ * Character.AURAPARAM[level][2] / 100;
                                }
                            }
                            // value2_ counts the stats with a nonzero gain. At 0 the animation
                            // starts later in mode 2 and the frame-13 sound plays only for
                            // negative-cost trainings.
                            value2_ = 0;
                            for (int i = 0; i < list2_.Length; i++)
                            {
                                if (list2_[i] != 0)
                                {
                                    ++value2_;
                                }
                            }
                            if (training.cost_ > 0)
                            {
                                // The clamp stores at most int.MaxValue - 1, so the next + 1
                                // cannot overflow.
                                apdat_.save_.ints[34] = AppData.ClampMax(apdat_.save_.ints[34] + 1, int.MaxValue - 1);
                                apdat_.ClearTouchGuide(11);
                            }
                            // The results are only queued here, along with the character, the
                            // training, the gains and value3_, and then saved. They are applied by
                            // ProcessReserveTask when the player confirms at the end of the
                            // animation.
                            ReserveTask reserveTask = new ReserveTask(ReserveTask.Type.Training, null);
                            reserveTask.AddData(new DataPack[] { new DataPack(chara_), new DataPack(training) });
                            reserveTask.AddArgs(list2_);
                            reserveTask.AddArgs(new int[] { value3_ });
                            apdat_.PushReserveTask(reserveTask);
                            apdat_.AutoSave();
                        }
                    }
                    else if (apdat_.IsPushSoftLabel(3))
                    {
                        // Leaving clears the new_ flag on every listed training, skipping empty
                        // slots.
                        for (int i = 0; i < list1_.Length; ++i)
                        {
                            if (list1_[i] == -1)
                            {
                                continue;
                            }
                            TrainingData td = apdat_.trainingData_[list1_[i]];
                            td.new_ = false;
                        }
                        return Pop();
                    }
                    else if (apdat_.IsPushSoftLabel(32))
                    {
                        return Push(new SubForm(TYPE_STATUS_HINT));
                    }
                    else if (canvas_.CheckKeyPulse(KeyCode.E))
                    {
                        // The wait is the missing energy times the per-point heal time; for
                        // example, a maximum of 10, energy 7 and heal time 300 give 900. The medal
                        // price is at least 1, and a full bar does nothing.
                        long leftTime = (chara_.GetEnergyMax() - chara_.energy_) * chara_.GetEnergyHealTime();
                        if (leftTime > 0L)
                        {
                            int medal = AppData.ClampMin(TimeManager.GetSkipTimeMedal(leftTime), 1);
                            if (!apdat_.CheckMedal(medal))
                            {
                                return Push(string.Empty, 2, medal);
                            }
                            // The dialog's id and price are stored on it, so the top of this
                            // method can charge the right amount when it is answered.
                            dialog_ = MakeDialog(LT("", medal), LT("はい\tいいえ"));
                            dialog_.dialogId_ = 112;
                            dialog_.arg1_ = medal;
                            return Push(dialog_);
                        }
                    }
                }
                else if (type_ == TYPE_LEVELUP)
                {
                    // A level-up form has no selection step and starts its animation at once.
                    mode_ = 1;
                    frame_ = 0;
                }
            }
            else
            {
                // frame_ is incremented before the checks, so a skip takes effect in the same
                // call. Pressing A during mode 1 sets frame_ to 50, which the check below at once
                // turns into mode 2.
                ++frame_;
                if (mode_ == 1 && frame_ < 50 && canvas_.CheckKeyPulse(KeyCode.A))
                {
                    frame_ = 50;
                }
                if (mode_ == 2 && frame_ < 20 && canvas_.CheckKeyPulse(KeyCode.A))
                {
                    frame_ = 20;
                }
                // At frame 34 and again on entering mode 2, a useAuraType_ of 0 is set to -1.
                if (mode_ == 1 && frame_ >= 34 && chara_.useAuraType_ == 0)
                {
                    chara_.useAuraType_ = -1;
                }
                if (mode_ == 1 && frame_ >= 45)
                {
                    // Mode 2 starts at frame 5, so the sound at frame 13 plays 8 frames later.
                    // When nothing rose, it starts at 15 and frame 13 is never reached.
                    mode_ = 2;
                    frame_ = 5;
                    if (value2_ == 0)
                    {
                        frame_ = 15;
                    }
                    if (type_ == TYPE_TRAINING && apdat_.trainingData_[list1_[select_]].cost_ < 0)
                    {
                        apdat_.PlaySe(7);
                    }
                    if (chara_.useAuraType_ == 0)
                    {
                        chara_.useAuraType_ = -1;
                    }
                }
                if (mode_ == 2 && frame_ == 13)
                {
                    if (type_ == TYPE_LEVELUP)
                    {
                        apdat_.PlaySe(7);
                    }
                    else
                    {
                        TrainingData training = apdat_.trainingData_[list1_[select_]];
                        if (value2_ > 0 || training.cost_ < 0)
                        {
                            apdat_.PlaySe(7);
                        }
                    }
                }
                // The confirm check needs frame_ above 20. A press that jumped frame_ to 20
                // therefore does not also confirm; another press is needed from frame 21 on.
                if (mode_ == 2 && 20 < frame_ && canvas_.CheckKeyPulse(KeyCode.A))
                {
                    if (type_ == TYPE_TRAINING)
                    {
                        // Applies the queued training and saves it, then resets the per-training
                        // state so the next A in mode 0 starts clean.
                        apdat_.ProcessReserveTask();
                        apdat_.AutoSave();
                        mode_ = 0;
                        frame_ = 0;
                        trainingBigBonus_ = false;
                        trainingCheer_ = null;
                    }
                    else
                    {
                        // Each level-up step comes from element page_ of ary1_, and its element 1
                        // is added to the level. Energy is filled to the maximum and list2_ is
                        // added to status_ index by index. When NextLevelUp returns false, the
                        // form closes.
                        int[] levelUp = (int[])ary1_.ElementAt(page_);
                        chara_.level_ += levelUp[1];
                        if (chara_.energy_ < chara_.GetEnergyMax())
                        {
                            chara_.energy_ = chara_.GetEnergyMax();
                        }
                        for (int i = 0; i < list2_.Length; i++)
                        {
                            chara_.status_[i] += list2_[i];
                        }
                        if (!NextLevelUp())
                        {
                            return Pop();
                        }
                    }
                }
            }
            return true;
        }

        private bool TYPE_REPAIR_CAR_Update()
        {
            // arg1_ is the index of the group that is choosing a car, and list1_ holds garage
            // indices that page_ cycles through.
            Group group = apdat_.groups_[arg1_];
            if (canvas_.CheckKeyRepeat(KeyCode.LEFT))
            {
                page_ = (page_ - 1 + list1_.Length) % list1_.Length;
            }
            else if (canvas_.CheckKeyRepeat(KeyCode.RIGHT))
            {
                page_ = (page_ + 1 + list1_.Length) % list1_.Length;
            }
            if (apdat_.IsPushSoftLabel(13))
            {
                // Soft label 13 clears this group's repair assignment and reports -99 through
                // result_ before popping.
                result_ = -99;
                group.repair_ = null;
                return Pop();
            }
            if (canvas_.CheckKeyPulse(KeyCode.A))
            {
                Car car = apdat_.garage_[list1_[page_]];
                // Any group already repairing this car is cleared first, so after the assignment
                // the car belongs to one group only.
                for (int i = 0; i < apdat_.groups_.Length; i++)
                {
                    if (apdat_.groups_[i].repair_ == car)
                    {
                        apdat_.groups_[i].repair_ = null;
                    }
                }
                group.repair_ = car;
                // mecTime_ is reset only when the group was already repairing, so the new job
                // starts from zero instead of keeping the old progress.
                if (group.mecWork_ == Group.MEC_REPAIR)
                {
                    group.mecTime_ = 0;
                }
                group.SetCar(car);
                group.SetMechanicWork(Group.MEC_REPAIR, 0, true);
                apdat_.ResetRoomObjects(group.id_);
                result_ = 0;
                // Popups with id 100 are removed before the new one is added, so repeated orders
                // leave a single repair message.
                apdat_.RemovePopupMessages(100);
                apdat_.AddPopupMessage(0, LT("<co=000080><0></co>の修理を指示しました", car.name_), 100, 3, 40, 0);
                return Pop();
            }
            // Soft label 3 pops without changing result_ or any assignment.
            if (apdat_.IsPushSoftLabel(3))
            {
                return Pop();
            }
            return true;
        }
    }
}
