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
            if (dialog_ != null)
            {
                if (dialog_.result_ == 0)
                {
                    if (dialog_.dialogId_ == TYPE_DESIGNER_SELECT)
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
            int[] res = FrameMenu();
            if (res != null)
            {
                int v = res[0];
                int n2 = res[1];
                if (v == 1)
                {
                    Push(new SubForm(11));
                }
                else if (v == 2)
                {
                    Push(new SubForm(9));
                }
                else if (v == 3)
                {
                    string url = "http://game-guide.example/" + (AppData.GetPlatform() == 2 ? "android" : "iphone");
                    string langCode = bririlin.unity.util.Language.GetLanguageCode().ToLower();
                    if (langCode == null || langCode.Length <= 0 || langCode.StartsWith("ja"))
                    {
                        url += ("/howto/howto_gm" + Config.PID);
                    }
                    else
                    {
                        url += ("/en/howto/howto_gm" + Config.PID);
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
                    if (v == 5)
                    {
                        dialog_ = MakeDialog(LT("ゲームを終了します"), BUTTONSTR_HAI_IIE, 1);
                        return Push(dialog_);
                    }
                    if (v == 9)
                    {
                        return formMan_.ChangeCurrentForm(apdat_.frmTitle_, false);
                    }
                    if (v == 30)
                    {
                        Push(FriendData.GetInstance().GetCurrentForm());
                    }
                    else if (v == 33)
                    {
                        Push(new SpForm());
                    }
                    else if (v == 34)
                    {
                        Canvas.OpenBrowser("https://twitter.com/example_studio");
                        apdat_.SaveGame(false, true);
                    }
                }
                return apdat_.RemoveAllMenuForms();
            }
            if (apdat_.IsPushSoftLabel(11))
            {
                Canvas.OpenBrowser(Config.URL_SITE);
                return true;
            }
            return true;
        }

        private bool TYPE_GRANDPRIX_MENU_Update()
        {
            int[] va = FrameMenu();
            if (va != null)
            {
                int n = va[0];
                int select = va[1];
                if (n == 14)
                {
                    apdat_.frmGame_.ProgramMode();
                }
                else if (n == 15)
                {
                    SubForm res2 = new SubForm(21);
                    Push(res2);
                }
                return apdat_.RemoveAllMenuForms();
            }
            return true;
        }

        private bool TYPE_OFFICE_MENU_Update()
        {
            int[] va = FrameMenu();
            if (va != null)
            {
                int n = va[0];
                int select = va[1];
                if (n == 19)
                {
                    SubForm res = new SubForm(TYPE_MEMBERLIST);
                    res.arg1_ = -1;
                    Push(res);
                }
                else if (n == 29)
                {
                    SubForm cF = new SubForm(TYPE_BUILD_LIST);
                    Push(cF);
                }
                else if (n == 22)
                {
                    Push(new SubForm(22));
                }
                else if (n == 28)
                {
                    Push(new SubForm(107));
                }
                else if (n == 31)
                {
                    Push(new SubForm(TYPE_FRIENDAUB_EDIT));
                }
                else if (n == 4)
                {
                    Push(new SubForm(14));
                }
                return apdat_.RemoveAllMenuForms();
            }
            return true;
        }

        private bool TYPE_RACE_MENU_Update()
        {
            if (dialog_ != null)
            {
                if (dialog_.result_ == 0)
                {
                    apdat_.frmRace_.Goal(true);
                    return Pop();
                }
                dialog_ = null;
            }
            int[] va = FrameMenu();
            if (va != null)
            {
                int n = va[0];
                int select = va[1];
                if (n == 2)
                {
                    Push(new SubForm(9));
                }
                else if (n == 3)
                {
                    Canvas.OpenBrowser("http://game-guide.example/" + (AppData.GetPlatform() == 2 ? "android" : "iphone") + "/howto/howto_gm" + Config.PID + ".html");
                }
                else
                {
                    if (n == 21)
                    {
                        dialog_ = MakeDialog(LT("レースを棄権します"), BUTTONSTR_HAI_IIE, 1);
                        return Push(dialog_);
                    }
                    if (n == 32)
                    {
                        if (select == 0)
                        {
                            return Push(LT("優勝済みのレースだけ\n早送り出来ます"));
                        }
                        apdat_.frmRace_.SetSkipMode(true);
                    }
                }
                return apdat_.RemoveAllMenuForms();
            }
            if (canvas_.CheckKeyPulse(1))
            {
                return Push(new DebugForm());
            }
            return true;
        }

        private bool TYPE_MAIN_MENU_Update()
        {
            if (dialog_ != null)
            {
                int res = dialog_.result_;
                dialog_ = null;
                if (res == -1)
                {
                    return apdat_.RemoveAllMenuForms();
                }
            }
            int[] va = FrameMenu();
            if (va != null)
            {
                int n = va[0];
                int select = va[1];
                if (n == 26)
                {
                    Push(new SubForm(TYPE_BUILD));
                }
                else if (n == 14)
                {
                    return Pop();
                }
                else if (n == 15)
                {
                    SubForm res2 = new SubForm(21);
                    Push(res2);
                }
                else if (n == 11)
                {
                    return Push(new SubForm(6, x_ + TYPE_DUMMY2, y_ + 28 * select_));
                }
                else if (n == 16)
                {
                    if (select == 0)
                    {
                        return Push(MakeDialog(LT("開催予定のレースが\nありません")));
                    }
                    int entryCount = 0;
                    for (int j = 0; j < apdat_.entryData_.Length; ++j)
                    {
                        if (apdat_.entryData_[j] != null)
                        {
                            entryCount += apdat_.entryData_[j].entryCount_;
                        }
                    }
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
                    if (apdat_.save_.ints[22] == -1)
                    {
                        Push(new SubForm(TYPE_ENTRY_LIST));
                    }
                    else
                    {
                        apdat_.frmGame_.ProgramMode();
                    }
                }
                else if (n == 10)
                {
                    if (select == 0)
                    {
                        return Push(MakeDialog(LT("研究出来る物がありません")));
                    }
                    SubForm res3 = new SubForm(29);
                    Push(res3);
                }
                else if (n == 17)
                {
                    SubForm res5 = new SubForm(TYPE_GARAGE_LIST);
                    Push(res5);
                }
                else if (n == 18)
                {
                    return Push(new SubForm(TYPE_TALENT_MENU, x_ + TYPE_DUMMY2, y_ + 28 * select_));
                }
                else if (n == 0)
                {
                    return Push(new SubForm(4, x_ + TYPE_DUMMY2, y_ + 28 * select_));
                }
                return apdat_.RemoveAllMenuForms();
            }
            if (apdat_.IsPushSoftLabel(7))
            {
                Push(new SubForm(11));
                return apdat_.RemoveAllMenuForms();
            }
            return true;
        }

        private bool TYPE_DIALOG_Update()
        {
            ++frame_;
            if (dialogExtension_ != null)
            {
                if (dialog_ != null)
                {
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
                ItemData itemA = apdat_.itemData_[2];
                ItemData itemB = apdat_.itemData_[itemId];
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
                    if (value2_ == 0)
                    {
                        if (select_ == 0)
                        {
                            SubForm res2 = new SubForm(TYPE_TREASURE_SHOP);
                            res2.arg1_ = 1;
                            Push(res2);
                        }
                        else
                        {
                            TapjoyForm.ShowOfferwall();
                        }
                        return Pop(0);
                    }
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
                    SubForm res3 = new SubForm(TYPE_WAIRO_GIFT);
                    res3.data_ = new DataPack(apdat_.itemData_[itemId]).SetOption(value1_);
                    Push(res3);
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
                    select_ = (select_ + 1) % selectButtons_.Length;
                    return true;
                }
                if (canvas_.CheckKeyRepeat(KeyCode.LEFT))
                {
                    select_ = (select_ - 1 + selectButtons_.Length) % selectButtons_.Length;
                    return true;
                }
                if (canvas_.CheckKeyPulse(KeyCode.A) || (Config.DEBUG_CMD && canvas_.CheckKeyState(KeyCode.Z)))
                {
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
                    formMan_.Pop();
                }
            }
            return true;
        }

        private bool TYPE_TRAINING_Update()
        {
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
            int oldMode = mode_;
            chara_.UpdateEnergy();
            if (mode_ == 0)
            {
                if (type_ == TYPE_TRAINING)
                {
                    ScrollControl(list1_.Length, 5);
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
                    if (!apdat_.CheckAlreadyEvent(361) && chara_.Check(4L))
                    {
                        apdat_.ExecEvent(361, null, null);
                    }
                    else if (!apdat_.CheckAlreadyEvent(442))
                    {
                        EntryData entryD = apdat_.entryData_[22];
                        if (entryD.state_ == 1 && entryD.highRank_ != 0)
                        {
                            apdat_.ExecEvent(442, entryD.GetName(false, -1), null);
                        }
                    }
                    if (canvas_.CheckKeyPulse(KeyCode.A))
                    {
                        if (list1_[select_] != -1)
                        {
                            data.TrainingData training = apdat_.trainingData_[list1_[select_]];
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
                                apdat_.ExecEvent(TYPE_EVOLUTION_WINDOW, null, null);
                                return true;
                            }
                            if (0 < training.cost_)
                            {
                                apdat_.AddReport(1, 2, training.GetCost(chara_));
                                apdat_.SubMoney(training.GetCost(chara_), true);
                                formMan_.DrawAllForms();
                            }
                            mode_ = 1;
                            frame_ = 0;
                            bool bigBonus = false;
                            if (training.cost_ > 0)
                            {
                                if (apdat_.save_.ints[TYPE_TUNE_MACHINE] == 2)
                                {
                                    bigBonus = true;
                                }
                                int entryCount = apdat_.save_.ints[TYPE_ENTRY_RACE];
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
                                if (main.Util.Random(100) < per)
                                {
                                    bigBonus = true;
                                }
                            }
                            if (chara_.auraLevel_ != -1)
                            {
                                bigBonus = false;
                                chara_.UseAura(0);
                            }
                            if (chara_.useAuraType_ != 0)
                            {
                                game.Group group = apdat_.groups_[chara_.GetGroup()];
                                SkillData sData = apdat_.skillData_[114];
                                System.Collections.Generic.List<data.Character> list = new System.Collections.Generic.List<data.Character>();
                                foreach (data.Character member in group.GetMembers())
                                {
                                    if (member != chara_)
                                    {
                                        list.Add(member);
                                    }
                                }
                                trainingCheer_ = apdat_.SetPutSkillTrigger(group, list.ToArray(), new int[] { 114 });
                                if (trainingCheer_ != null)
                                {
                                    bigBonus = false;
                                }
                            }
                            list2_ = apdat_.GetTrainingUpStatus(training, chara_, bigBonus, trainingCheer_, out trainingBigBonus_);
                            value3_ = 0;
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
                                    value3_ = value3_ * data.Character.AURAPARAM[level][2] / 100;
                                }
                            }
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
                                apdat_.save_.ints[TYPE_TUNE_MACHINE] = AppData.ClampMax(apdat_.save_.ints[TYPE_TUNE_MACHINE] + 1, int.MaxValue - 1);
                                apdat_.ClearTouchGuide(11);
                            }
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
                        for (int i = 0; i < list1_.Length; ++i)
                        {
                            if (list1_[i] == -1)
                            {
                                continue;
                            }
                            data.TrainingData td = apdat_.trainingData_[list1_[i]];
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
                        long leftTime = (chara_.GetEnergyMax() - chara_.energy_) * chara_.GetEnergyHealTime();
                        if (leftTime > 0L)
                        {
                            int medal = AppData.ClampMin(TimeManager.GetSkipTimeMedal(leftTime), 1);
                            if (!apdat_.CheckMedal(medal))
                            {
                                return Push(string.Empty, 2, medal);
                            }
                            dialog_ = MakeDialog(LT("", medal), LT("はい\tいいえ"));
                            dialog_.dialogId_ = 112;
                            dialog_.arg1_ = medal;
                            return Push(dialog_);
                        }
                    }
                }
                else if (type_ == TYPE_LEVELUP)
                {
                    mode_ = 1;
                    frame_ = 0;
                }
            }
            else
            {
                ++frame_;
                if (mode_ == 1 && frame_ < 50 && canvas_.CheckKeyPulse(KeyCode.A))
                {
                    frame_ = 50;
                }
                if (mode_ == 2 && frame_ < TYPE_TUNEUPD_PARTS && canvas_.CheckKeyPulse(KeyCode.A))
                {
                    frame_ = TYPE_TUNEUPD_PARTS;
                }
                if (mode_ == 1 && frame_ >= 34 && chara_.useAuraType_ == 0)
                {
                    chara_.useAuraType_ = -1;
                }
                if (mode_ == 1 && frame_ >= TYPE_MEMBER_MENU)
                {
                    mode_ = 2;
                    frame_ = 5;
                    if (value2_ == 0)
                    {
                        frame_ = TYPE_GETITEM;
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
                        data.TrainingData data2 = apdat_.trainingData_[list1_[select_]];
                        if (value2_ > 0 || data2.cost_ < 0)
                        {
                            apdat_.PlaySe(7);
                        }
                    }
                }
                if (mode_ == 2 && TYPE_TUNEUPD_PARTS < frame_ && canvas_.CheckKeyPulse(KeyCode.A))
                {
                    if (type_ == TYPE_TRAINING)
                    {
                        data.TrainingData data2 = apdat_.trainingData_[list1_[select_]];
                        apdat_.ProcessReserveTask();
                        apdat_.AutoSave();
                        mode_ = 0;
                        frame_ = 0;
                        trainingBigBonus_ = false;
                        trainingCheer_ = null;
                    }
                    else
                    {
                        int[] paramAry = (int[])((java.util.Vector<object>)ary1_).ElementAt(page_);
                        chara_.level_ += paramAry[1];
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
                result_ = -99;
                group.repair_ = null;
                return Pop();
            }
            if (canvas_.CheckKeyPulse(KeyCode.A))
            {
                int num = list1_[page_];
                Car car = apdat_.garage_[num];
                for (int i = 0; i < apdat_.groups_.Length; i++)
                {
                    if (apdat_.groups_[i].repair_ == car)
                    {
                        apdat_.groups_[i].repair_ = null;
                    }
                }
                group.repair_ = car;
                if (group.mecWork_ == 3)
                {
                    group.mecTime_ = 0;
                }
                group.SetCar(car);
                group.SetMechanicWork(3, 0, true);
                data.Character character = null;
                if (group.driver_ != -1)
                {
                    character = apdat_.characters_[group.driver_];
                }
                apdat_.ResetRoomObjects(group.id_);
                result_ = 0;
                apdat_.RemovePopupMessages(100);
                apdat_.AddPopupMessage(0, LT("<co=000080><0></co>の修理を指示しました", car.name_), 100, 3, TYPE_TALENT_MENU, 0);
                return Pop();
            }
            if (apdat_.IsPushSoftLabel(3))
            {
                return Pop();
            }
            return true;
        }
    }
}
