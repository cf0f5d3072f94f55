/*
 * Per-frame update handlers for four SubForm screen types: a store list of items and parts, a
 * building info screen that becomes a build picker when no building is set, a head picker and a
 * parts-equip list. Each handler first deals with the child dialog held in dialog_, reading its
 * type_, result_, page_ and other fields and then setting dialog_ to null. Only after that does it
 * read keys, soft labels or the swipe box. Each input either pushes a new child form, pops this
 * form (sometimes with a result), or returns true to stay open. The fields page_, select_,
 * dataTable_, building_, chipModel_ and value1_ carry state from one frame to the next and between
 * parent and child forms.
 */
using data;
using game;
using game.factory;
using game.map;
using game.ui;
using java.lang;
using java.util;
using bririlin.unity.form;
using bririlin.unity.ui;
using main;
using surface;
using System;
using System.Collections.Generic;

namespace form
{
    public partial class SubForm : MyFormBase, JRunnable
    {
        /// <summary>
        /// Runs the store screen for one frame and returns the result of Push or Pop, or true.
        /// Results from earlier dialogs are applied before input is read, so a row removed by a
        /// dialog is already gone when the new selection is taken.
        /// </summary>
        private bool TYPE_STORE_Update()
        {
            // Only these five child types are handled here. A child of any other type keeps
            // dialog_ set, because this handler does not clear it.
            if (dialog_ != null &&
                (dialog_.type_ == TYPE_USE_TOOL_CHARA ||
                 dialog_.type_ == TYPE_USE_TOOL       ||
                 dialog_.type_ == TYPE_EVOLUTION_WINDOW ||
                 dialog_.type_ == TYPE_PARTS_INFO ||
                 dialog_.type_ == TYPE_LVUP_RACE_LIST))
            {
                if (dialog_.type_ == TYPE_EVOLUTION_WINDOW)
                {
                    // The evolution window leaves its last viewed index in page_, so the store
                    // selection follows the row the player ended on there.
                    select_ = dialog_.page_;
                    if (dialog_.result_ == 1)
                    {
                        return Pop(1);
                    }
                }
                else if (dialog_.result_ != -1)
                {
                    // For the other four types, any result other than -1 closes the store and
                    // passes that result up. A parts-info result is therefore handled here before
                    // its own branch below.
                    return Pop(dialog_.result_);
                }

                // データ更新
                foreach (DataTable dt in dataTable_)
                {
                    // Every item row gets num_ again from GetStock, because the child may have
                    // used items up. Rows stay in the list even when their stock drops to zero.
                    for (int i = dt.List.Count - 1; i >= 0; i--)
                    {
                        if (dt.List[i].type_ == DataPack.TYPE_ITEM)
                        {
                            dt.List[i].num_ = dt.List[i].Get<ItemData>().GetStock();
                        }
                    }
                }

                if (dialog_.type_ == TYPE_USE_TOOL)
                {
                    // ResetStoreWindow builds new tables into dataTable_. Those are taken as
                    // freshTables and the old list is put back, so the same table objects stay in
                    // place and each is merged with the fresh table that has the same Id. When no
                    // fresh table matches, Merge receives null.
                    List<DataTable> liveTables = dataTable_;
                    ResetStoreWindow();
                    List<DataTable> freshTables = dataTable_;
                    dataTable_ = liveTables;

                    for (int i = 0; i < dataTable_.Count; i++)
                    {
                        DataTable dt = null;
                        foreach (DataTable t in freshTables)
                        {
                            if (t.Id == dataTable_[i].Id)
                            {
                                dt = t;
                                break;
                            }
                        }

                        dataTable_[i].Merge(dt);
                    }
                }

                if (dialog_.type_ == TYPE_PARTS_INFO)
                {
                    if (dialog_.result_ != -1)
                    {
                        return Pop(dialog_.result_);
                    }

                    // 削除したパーツをリストから外す
                    List<Parts> held = new List<Parts>();
                    // Collects every part the player still holds: parts in store stock plus the
                    // parts fitted on each garage car. A part the info dialog deleted is found in
                    // neither place.
                    foreach (DataPack dp in store_.stock_)
                    {
                        if (dp != null && dp.type_ == DataPack.TYPE_PARTS)
                        {
                            held.Add(dp.Get<Parts>());
                        }
                    }
                    foreach (Car car in apdat_.garage_)
                    {
                        foreach (Parts p in car.parts_)
                        {
                            if (p != null)
                            {
                                held.Add(p);
                            }
                        }
                    }

                    // Only rows of table 0 are checked. When one of its parts is no longer held,
                    // the inner loops remove one row with that part from each table, scanning each
                    // table from its end.
                    for (int i = dataTable_[0].List.Count - 1; i >= 0; i--)
                    {
                        Parts p = dataTable_[0].List[i].Get<Parts>();
                        if (p == null)
                        {
                            continue;
                        }

                        if (!held.Contains(p))
                        {
                            // リストから外します
                            for (int j = 0; j < dataTable_.Count; j++)
                            {
                                for (int k = dataTable_[j].List.Count - 1; k >= 0; k--)
                                {
                                    if (dataTable_[j].List[k].Get<Parts>() == p)
                                    {
                                        dataTable_[j].List.RemoveAt(k);
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // ary1_ holds the parts the info dialog paged through, and its page_ is the
                    // last one shown. The store selection moves to that part's row on the current
                    // page; if the row is gone, select_ keeps its old value and is clamped below.
                    if (0 <= dialog_.page_ && dialog_.page_ < dialog_.ary1_.Size())
                    {
                        Parts p = (Parts)dialog_.ary1_.ElementAt(dialog_.page_);
                        for (int i = 0; i < dataTable_[page_].List.Count; i++)
                        {
                            if (dataTable_[page_].List[i] != null &&
                                p == dataTable_[page_].List[i].Get<Parts>())
                            {
                                select_ = i;
                                break;
                            }
                        }
                    }
                }

                // The upper bound is applied first and the lower bound last. On an empty page the
                // upper bound is -1, and the lower bound still leaves select_ at 0.
                select_ = AppData.ClampMax(select_, dataTable_[page_].List.Count - 1);
                select_ = AppData.ClampMin(select_, 0);
                // Scrolling is recomputed because the row count may have changed above.
                ScrollUpdate(dataTable_[page_].List.Count, 6);

                // The character chosen in the use dialog is kept so that the next use preselects
                // it (see the page_ search further down).
                if (dialog_.type_ == TYPE_USE_TOOL_CHARA)
                {
                    chara_ = dialog_.chara_;
                }
                // dialog_ is cleared only after every field of the child has been read.
                dialog_ = null;
            }

            if (frame2_ > 0)
            {
                // frame2_ counts only after a swipe sets it to 1. It then goes 2, 3, 4 and (4+1)%5
                // = 0, where it stops until the next swipe.
                frame2_ = ((frame2_ + 1) % 5);
            }
            frame_++;

            // A swipe decision changes page and resets scroll and selection to the top.
            // CancelDecide stops the same decision from being applied again on the next frame.
            if (swipeBox_ != null &&
                swipeBox_.GetDecide() != -1)
            {
                page_ = swipeBox_.GetDecide();
                frame2_ = 1;
                scrollValue_ = 0;
                select_ = 0;
                swipeBox_.CancelDecide();

                GameView.ClearMarker();
            }

            // content stays null when select_ is outside the page, for example on an empty page.
            // Both the A and E actions need a row.
            List<DataPack> contents = dataTable_[page_].List;
            DataPack content = null;
            if (0 <= select_ &&
                select_ < contents.Count)
            {
                content = contents[select_];
            }

            ScrollControl(dataTable_[page_].List.Count, 6);

            // With A pressed but no row, the test fails and the soft-label checks run instead.
            // With a row that is neither in evolution mode nor a part, A does nothing and no soft
            // label is checked.
            if (canvas_.CheckKeyPulse(KeyCode.A) &&
                content != null)
            {
                // The whole page is copied into ary1_ and page_ is set to select_, so the
                // evolution window can step through the rows. Its result comes back through the
                // branch at the top.
                if (type_ == TYPE_EVOLUTION_SELECT)
                {
                    dialog_ = new SubForm(TYPE_EVOLUTION_WINDOW);
                    dialog_.data_ = content;
                    dialog_.ary1_ = new Vector();
                    foreach (DataPack p in contents)
                    {
                        dialog_.ary1_.Add(p);
                    }
                    dialog_.page_ = select_;
                    return Push(dialog_);
                }

                // ary1_ gets only the part rows, so page is the index among parts, not the row
                // index. For rows [item, part, item, part] with select_ 3, the list has two parts
                // and page is 1.
                if (content.type_ == DataPack.TYPE_PARTS)
                {
                    int page = 0;
                    Vector parts = new Vector();
                    foreach (DataPack p in contents)
                    {
                        if (p.type_ != DataPack.TYPE_PARTS)
                        {
                            continue;
                        }
                        parts.Add(p.Get<Parts>());
                        if (contents[select_] == p)
                        {
                            page = parts.Size() - 1;
                        }
                    }

                    dialog_ = new SubForm(TYPE_PARTS_INFO);
                    dialog_.ary1_ = parts;
                    dialog_.page_ = page;
                    return Push(dialog_);
                }
            }
            else if (apdat_.IsPushSoftLabel(30))
            {
                // mode_ switches between 0 and 1.
                mode_ = ((mode_ + 1) % 2);
            }
            else if (apdat_.IsPushSoftLabel(3))
            {
                // Soft label 3 closes the store with a plain Pop.
                return Pop();
            }
            else if (canvas_.CheckKeyPulse(KeyCode.E) &&
                     content != null &&
                     content.type_ == DataPack.TYPE_ITEM)
            {
                // Item use starts here. Out-of-stock or unusable items are ignored by the check
                // below.
                ItemData item = content.Get<ItemData>();

                // Nothing happens for items that are out of stock or not usable.
                if (item.GetStock() > 0 && item.IsUsable())
                {
                    // Item id 82 opens a race list built from the normal entries that are
                    // non-negative and have levelupPossible_ set.
                    if (item.id_ == 82)
                    {
                        apdat_.ClearTouchGuide(19);
                        List<int> entries = new List<int>();
                        foreach (int i in apdat_.GetNormalEntries())
                        {
                            if (i >= 0 &&
                                apdat_.entryData_[i].levelupPossible_)
                            {
                                entries.Add(i);
                            }
                        }
                        // With no such entry, a message is pushed in place of the list.
                        if (entries.Count <= 0)
                        {
                            return Push(LT("優勝済みのレースがありません"));
                        }
                        dialog_ = new SubForm(TYPE_LVUP_RACE_LIST);
                        dialog_.list1_ = entries.ToArray();
                        return Push(dialog_);
                    }
                    
                    // Items with flag 16384 need the app flag 1024 first; without it a message is
                    // shown.
                    if (item.Check(16384))
                    {
                        if (!apdat_.Check(1024))
                        {
                            return Push(LT("ゲームを進めると\nくじが引けるようになります"));
                        }

                        SubForm form = new SubForm(TYPE_LOTTERY);
                        form.itemData_ = item;
                        // The lottery form is pushed and this store is then popped. The result of
                        // Push is ignored, and the result of Pop is returned.
                        Push(form);
                        return Pop();
                    }

                    // Item id 316 opens the career-change form and closes the store in the same
                    // way.
                    if (item.id_ == 316)
                    {
                        SubForm form = new SubForm(TYPE_CAREER_CHANGE);
                        Push(form);
                        return Pop();
                    }

                    // useType_ 0 lists every member of every group, and useType_ 2 lists each
                    // group's driver_. A driver of -1 means the group has none and is skipped.
                    if (item.useType_ == 0 ||
                        item.useType_ == 2)
                    {
                        List<int> charaIds = new List<int>();
                        if (item.useType_ == 0)
                        {
                            // メンバー
                            foreach (Group g in apdat_.groups_)
                            {
                                foreach (Character c in g.GetMembers())
                                {
                                    charaIds.Add(c.id_);
                                }
                            }
                        }
                        else if (item.useType_ == 2)
                        {
                            // レーサー
                            foreach (Group g in apdat_.groups_)
                            {
                                if (g.driver_ != -1)
                                {
                                    charaIds.Add(g.driver_);
                                }
                            }
                        }
                        // list1_ holds character ids, not indexes into apdat_.characters_ order.
                        dialog_ = new SubForm(TYPE_USE_TOOL_CHARA);
                        dialog_.list1_ = charaIds.ToArray();
                        dialog_.itemData_ = item;
                        dialog_.chara_ = chara_;
                        // page_ is set to the index of the last used character. Because the loop
                        // does not stop at the first match, a duplicated id ends on its last
                        // position. If the character is not found, page_ is left unset.
                        if (chara_ != null)
                        {
                            for (int i = 0; i < dialog_.list1_.Length; i++)
                            {
                                if (dialog_.list1_[i] == chara_.id_)
                                {
                                    dialog_.page_ = i;
                                }
                            }
                        }
                        return Push(dialog_);
                    }
                    else
                    {
                        // Any other use type goes straight to the tool dialog. Its return triggers
                        // the table merge at the top.
                        dialog_ = new SubForm(TYPE_USE_TOOL);
                        dialog_.itemData_ = item;
                        return Push(dialog_);
                    }
                }
            }
            // No action this frame, so the store stays open.
            return true;
        }

        /// <summary>
        /// Runs the building info screen, or the build picker when building_ is null. Dialog
        /// results are applied first, then input for the mode in use, and the result of Push, Pop
        /// or ChangeCurrentForm is returned, or true.
        /// </summary>
        private bool TYPE_BUILD_INFO_Update()
        {
            if (dialog_ != null)
            {
                // Result 0 of the upgrade dialog confirms it. The cost is taken again from
                // GetUpgradeCost(-1) at this point, then the upgrade starts and the screen closes.
                if (dialog_.type_ == TYPE_BUILD_UPGRADE &&
                    dialog_.result_ == 0)
                {
                    long cost = building_.GetUpgradeCost(-1);
                    apdat_.SubMoney(cost, true);
                    apdat_.PlaySe(226);
                    building_.StartUpgrade();
                    apdat_.AddPopupMessage(0, LT("<co=60,100,200><0></co>のｱｯﾌﾟｸﾞﾚｰﾄﾞを開始", building_.GetName()));

                    return Pop();
                }
                else if (dialog_.dialogId_ == 104 &&
                         dialog_.result_ == 0)
                {
                    // dialogId_ 104 is the "finish now with medals" confirmation. The medal price
                    // is worked out again here with the same rule used when asking. An upgrade
                    // asked for by the second button is finished as asked; otherwise construction
                    // comes first, then a running lab task.
                    bool upgrade = dialog_.arg1_ == TYPE_BUILD_UPGRADE;
                    // dialog_ is cleared before the branches below, which return true and do not
                    // reach the clearing at the end.
                    dialog_ = null;

                    if (!upgrade && building_.IsConstructing())
                    {
                        // The price is based on remaining build time. For example, a build time of
                        // 600000 with progress 150000 passes 450000 to GetSkipTimeMedal.
                        int medal = TimeManager.GetSkipTimeMedal(building_.model_.GetBuildTime() - building_.progressConstructTime_);

                        apdat_.SubMedal(medal, 7, 4, new int[0]);
                        value1_ = 1;
                        apdat_.PlaySe(7);
                        building_.BuildEnd(false);
                        Toast.Add(LT("<0>が完成しました", building_.GetName()),
                                  Graphics.GetColorOfRGB(0, 255, 255));
                    }
                    else if (!upgrade && building_.laboTask_ != null &&
                             building_.laboTask_.type_ != -1)
                    {
                        // Lab tasks are priced by their own remaining time and are finished
                        // through LaboTaskFinish.
                        int medal = TimeManager.GetSkipTimeMedal(building_.laboTask_.GetRemainingTime());

                        apdat_.SubMedal(medal, 8, 4, new int[0]);

                        LaboTaskFinish(building_);
                    }
                    else
                    {
                        // The upgrade branch is reached when it was asked for, or when neither
                        // construction nor a lab task is running. It is priced on upgrade time
                        // minus upgrade progress.
                        int medal = TimeManager.GetSkipTimeMedal(building_.GetUpgradeTime(-1) - building_.progressUpgradeTime_);

                        apdat_.SubMedal(medal, 9, 4, new int[0]);
                        building_.UpgradeEnd();
                    }

                    // The screen stays open after finishing early, unlike the start of an upgrade,
                    // which pops.
                    return true;
                }
                else if (dialog_.dialogId_ == DLGID_SPEEDUP &&
                         dialog_.result_ == 0)
                {
                    dialog_ = null;

                    // The building is read from the form that apdat_ returns for TYPE_BUILD_INFO,
                    // not from building_. When that form has no building, nothing is charged and
                    // this screen stays.
                    SubForm f = apdat_.GetSubForm(TYPE_BUILD_INFO);
                    if (f.building_ != null)
                    {
                        apdat_.SubMedal(f.building_.GetSpeedUpCost(), 14, 4, new int[0]);
                        f.building_.speedUp_ = true;
                        // speedUpTime_ is in milliseconds. For example, GetSpeedUpHour 2 gives 2 ×
                        // 3600000 = 7200000, counted from speedUpLastTime_.
                        f.building_.speedUpTime_ = f.building_.GetSpeedUpHour() * (60L * 60L * 1000L);
                        f.building_.speedUpLastTime_ = AppData.GetTimeMillis();
                        apdat_.PlaySe(42);
                        Toast.Add(LT("<0>のスピードがアップ!!", f.building_.GetName()),
                                  Toast.COLOR_AQUA);
                        // The speed-up is saved at once, before the screen closes.
                        apdat_.AutoSave();

                        return Pop();
                    }

                    return true;
                }
                else if (dialog_.type_ == TYPE_MEC_TRAINING_MEMBER && dialog_.result_ != -1)
                {
                    // Slots holding -1 are empty. Each filled slot adds one trainee and one
                    // training cost. The total is charged after task.Start.
                    int[] trainees = dialog_.list2_;
                    // The building's existing lab task is set up again with Init. Trainees are
                    // added before Start is called.
                    LaboTask task = building_.laboTask_;
                    task.Init(1, new DataPack());
                    long cost = 0;

                    for (int i = 0; i < trainees.Length; i++)
                    {
                        if (trainees[i] != -1)
                        {
                            task.AddWorkTaskTraining(apdat_.characters_[trainees[i]]);
                            cost += building_.GetTrainingCost();
                        }
                    }
                    // Money is charged only after the task has started, using the sum of
                    // GetTrainingCost over the filled slots. For example, two filled slots charge
                    // it twice.
                    task.Start();
                    apdat_.SubMoney(cost, true);
                    apdat_.PlaySe(42);
                    apdat_.AddPopupMessage(0, LT("ﾒｶﾆｯｸの教育を開始します"));

                    return Pop(1);
                }
                else if (dialog_.type_ == 27 &&
                         dialog_.result_ != -1)
                {
                    // Type 27 is the sponsor list pushed below. Any choice made there closes this
                    // screen with that result.
                    return Pop(dialog_.result_);
                }
                else if (dialog_.type_ == TYPE_PARKING_SELECT)
                {
                    // Result 1 of the parking choice closes the screen; any other result only
                    // clears the dialog.
                    if (dialog_.result_ == 1)
                    {
                        apdat_.PlaySe(227);
                        return Pop();
                    }
                }
                else if (dialog_.type_ == TYPE_DIALOG &&
                         dialog_.result_ == 0 &&
                         building_ != null &&
                         building_.Check(Building.FLAG_POWERUP_LABO))
                {
                    // This is the yes answer to the lab confirmation pushed below, and select2_
                    // still holds the choice made before it. 0 powers only this lab; any other
                    // value charges GetAllPowerLaboCost once and turns on each lab that is off and
                    // is neither building nor upgrading.
                    if (select2_ == 0)
                    {
                        apdat_.SubPoint(building_.GetPowerUpLaboCost());
                        building_.SetToggle(true);
                    }
                    else
                    {
                        apdat_.SubPoint(GetAllPowerLaboCost());
                        for (int i = 0; i < apdat_.mapFactory_.buildings_.Size(); i++)
                        {
                            Building b = (Building)apdat_.mapFactory_.buildings_.ElementAt(i);
                            if (b != null &&
                                b.IsPowerUpLabo() &&
                                !b.isToggle_ &&
                                !b.IsConstructing() &&
                                !b.isUpgrade_)
                            {
                                b.SetToggle(true);
                            }
                        }
                    }
                    apdat_.PlaySe(42);
                }
                // Any dialog not handled above is also dropped here.
                dialog_ = null;
            }

            // model is read before building_ is checked. In picker mode it is taken again once
            // this frame's page change has set chipModel_.
            ChipModel model = chipModel_;

            if (building_ == null)
            {
                // Dialog results are applied above even when inactive, but input is skipped.
                if (!Active())
                {
                    return true;
                }

                if (canvas_.CheckKeyRepeat(KeyCode.LEFT))
                {
                    // Pages wrap around. For example, with four models, LEFT from page 0 gives
                    // (-1+4)%4 = 3, and RIGHT from 3 gives (4+4)%4 = 0.
                    page_ = (((page_ - 1) + list1_.Length) % list1_.Length);
                }
                else if (canvas_.CheckKeyRepeat(KeyCode.RIGHT))
                {
                    page_ = (((page_ + 1) + list1_.Length) % list1_.Length);
                }
                // chipModel_ follows page_ every frame, and model is read again so that it matches
                // this frame's page.
                chipModel_ = apdat_.chipModels_[list1_[page_]];
                model = chipModel_;
                if (canvas_.CheckKeyPulse(KeyCode.A))
                {
                    // A only acts in the picker when arg1_ is 0.
                    if (arg1_ == 0)
                    {
                        // A build needs an idle carpenter unless the model's build time is 0. The
                        // message names chip model 246.
                        if (apdat_.GetIdleCarpenters() <= 0 && model.GetBuildTime() > 0)
                        {
                            return Push(LT("全ての<co=60,100,200><0></co>が作業中です", apdat_.chipModels_[246].name_));
                        }

                        // DecideBuild takes over, and this form stays on the stack.
                        DecideBuild(model);

                        return true;
                    }
                }
                else if (apdat_.IsPushSoftLabel(3))
                {
                    return Pop();
                }
            }
            else
            {
                model = building_.model_;

                // The building's update and crop run before the Active check, so they happen on
                // every call, even while this screen is inactive.
                building_.Update(true);
                building_.UpdateCrop();
                if (!Active())
                {
                    return true;
                }

                // Actions are blocked only when the building has flag 0x800000 and linkedGate_ is
                // false.
                bool canAct = building_ == null ||
                            !building_.Check(0x800000) ||
                            building_.linkedGate_;

                if (canvas_.CheckKeyPulse(KeyCode.A))
                {
                    // A building that is constructing or running a lab task can only be finished
                    // early. Construction takes priority for the price, as in the confirmation.
                    if (building_.IsConstructing() ||
                        (building_.laboTask_ != null &&
                         building_.laboTask_.type_ != -1))
                    {
                        // Construction is priced first. When only a lab task is running, the price
                        // is replaced with one based on the task's remaining time, matching the
                        // order used by the dialog 104 handler.
                        int medal = TimeManager.GetSkipTimeMedal(building_.model_.GetBuildTime() - building_.progressConstructTime_);
                        if (!building_.IsConstructing())
                        {
                            medal = TimeManager.GetSkipTimeMedal(building_.laboTask_.GetRemainingTime());
                        }

                        if (!apdat_.CheckMedal(medal))
                        {
                            // Without enough medals, Push(string.Empty, 2, medal) is used in place
                            // of the confirmation.
                            return Push(string.Empty, 2, medal);
                        }
                        dialog_ = MakeDialog(LT("メダルを使って、\nすぐ終わらせます"), LT(BUTTONSTR_HAI_IIE));
                        // Id 104 sends the yes answer to the finish-now branch above. arg1_ is
                        // left unset, so that branch picks construction or the lab task.
                        dialog_.dialogId_ = 104;
                        return Push(dialog_);
                    }

                    // Each model id has its own action. Most are blocked while upgrading, and a
                    // blocked one falls through to the later tests.
                    if (canAct)
                    {
                        if (model.id_ == 204 &&
                            !building_.isUpgrade_)
                        {
                            SubForm form = new SubForm(107);
                            form.building_ = building_;
                            Push(form);
                        }
                        else if (model.id_ == 208 &&
                                 !building_.isUpgrade_)
                        {
                            // 訓練所
                            int count = 0;
                            // Mechanics are counted across every group; training needs at least
                            // one.
                            foreach (Group g in apdat_.groups_)
                            {
                                count += g.mechanic_.Size();
                            }

                            if (count <= 0)
                            {
                                return Push(LT("メカニックがいません"));
                            }

                            //メカニックトレーニング
                            dialog_ = new SubForm(TYPE_MEC_TRAINING_MEMBER);
                            dialog_.building_ = building_;
                            return Push(dialog_);
                        }
                        else if (model.id_ == 221 &&
                                 !building_.isUpgrade_)
                        {
                            // The current sponsor is read before EndEvent(426) runs.
                            SponsorData current = building_.GetSponsor();
                            apdat_.EndEvent(426);
                            List<int> sponsorIds = new List<int>();
                            if (current != null)
                            {
                                sponsorIds.Add(current.id_);
                            }
                            foreach (SponsorData sponsor in apdat_.sponsorData_)
                            {
                                // The list holds the current sponsor first, then each other enabled
                                // sponsor in state 1 whose office level this building meets.
                                if (sponsor != null && sponsor != current && sponsor.CheckEnable() && sponsor.state_ == 1 && sponsor.officeLevel_ <= building_.level_)
                                {
                                    sponsorIds.Add(sponsor.id_);
                                }
                            }
                            // With no sponsors to show, event 159 runs and the screen stays open.
                            if (sponsorIds.Count == 0)
                            {
                                apdat_.ExecEvent(159, null, null);
                                return true;
                            }
                            // Event 116 gets the number of candidates, but only when no sponsor is
                            // set yet.
                            if (current == null)
                            {
                                apdat_.ExecEvent(116, JString.ValueOf(sponsorIds.Count), null);
                            }
                            dialog_ = new SubForm(27);
                            dialog_.list1_ = sponsorIds.ToArray();
                            dialog_.building_ = building_;
                            return Push(dialog_);
                        }
                        else if (model.IsProduct() &&
                                 !building_.isUpgrade_)
                        {
                            // Product buildings give their crop on A.
                            building_.Crop();
                        }
                        else if (model.Check(Building.FLAG_POWERUP_LABO) &&
                                 !building_.isUpgrade_)
                        {
                            // select2_ picks between the cost for this lab (0) and the cost for
                            // all labs.
                            int cost = 0;
                            if (select2_ == 0)
                            {
                                cost = building_.GetPowerUpLaboCost();
                            }
                            else
                            {
                                cost = GetAllPowerLaboCost();
                            }

                            // Without enough points, Push with kind 1 and the cost is shown.
                            // Otherwise the yes/no question is pushed, and its yes is handled in
                            // the TYPE_DIALOG branch above.
                            if (!apdat_.CheckPoint(cost))
                            {
                                return Push(LT("<pic=pt>研究データが不足しています"), 1, cost);
                            }
                            // A select2_ other than 0 or 1 with enough points does nothing.
                            if (select2_ == 0)
                            {
                                return Push(LT("<pic=pt>研究データを使い、\nこのラボを起動します"), LT(BUTTONSTR_HAI_IIE));
                            }
                            if (select2_ == 1)
                            {
                                return Push(LT("<pic=pt>研究データを使い、\n全てのラボを起動します"), LT(BUTTONSTR_HAI_IIE));
                            }
                        }
                        else if (model.id_ == 214)
                        {
                            // The store form is pushed and this screen is popped, returning Pop's
                            // result.
                            Push(new SubForm(TYPE_STORE));
                            return Pop();
                        }
                        else if (model.id_ == 215)
                        {
                            // The garage opens only when it holds at least one car; otherwise A
                            // does nothing.
                            if (apdat_.garage_.Count > 0)
                            {
                                Push(new SubForm(TYPE_GARAGE));
                                return Pop();
                            }
                        }
                        else if (model.id_ == 249 &&
                                 !building_.isUpgrade_ &&
                                 apdat_.GetGrain() < apdat_.GetGrainMax())
                        {
                            // This branch needs grain below its maximum. select_ 0 opens the item
                            // shop with arg1_ 3, and any other value opens the entry list with
                            // arg1_ 1.
                            if (select_ == 0)
                            {
                                SubForm form = new SubForm(TYPE_ITEM_SHOP);
                                form.arg1_ = 3;
                                Push(form);
                                return Pop();
                            }
                            SubForm entryForm = new SubForm(TYPE_ENTRY_LIST);
                            entryForm.arg1_ = 1;
                            Push(entryForm);
                            return Pop();
                        }
                        else if (model.id_ == 254)
                        {
                            if (select_ == 0)
                            {
                                // select_ 0 opens the parking choice only when GetParkingCarList
                                // returns cars. select_ 1 empties the building's car_ slot.
                                List<Car> cars = apdat_.GetParkingCarList(null);
                                if (cars.Count > 0)
                                {
                                    dialog_ = new SubForm(TYPE_PARKING_SELECT);
                                    dialog_.building_ = building_;
                                    return Push(dialog_);
                                }
                            }
                            else if (select_ == 1)
                            {
                                building_.car_ = null;
                            }
                        }
                        else if (model.id_ == 241)
                        {
                            // Only garage cars whose state_ is not 1 count.
                            List<Car> cars = new List<Car>();
                            for (int i = 0; i < apdat_.garage_.Count; i++)
                            {
                                Car c = apdat_.garage_[i];
                                if (c.state_ != 1)
                                {
                                    cars.Add(c);
                                }
                            }
                            // The choice opens only while entryData_[9] has no winning record.
                            if (cars.Count > 0 &&
                                apdat_.entryData_[9].winningRecord_ == null)
                            {
                                dialog_ = new SubForm(TYPE_PARKING_SELECT);
                                dialog_.building_ = building_;
                                return Push(dialog_);
                            }
                        }
                        else if (model.id_ == 351 ||
                                 model.id_ == 352)
                        {
                            // Ids 351 and 352 open the first collaboration page, and 353 and 354
                            // open the second.
                            apdat_.OpenCollaboWeb(AppData.Collabos.Funya);
                        }
                        else if (model.id_ == 353 ||
                                 model.id_ == 354)
                        {
                            apdat_.OpenCollaboWeb(AppData.Collabos.Gumball);
                        }
                        else
                        {
                            // Reached when no test above holds. For example, id 204 while
                            // upgrading fails every branch and closes the screen, and so does id
                            // 249 with full grain.
                            return Pop();
                        }
                    }
                }
                else if (canvas_.CheckKeyPulse(KeyCode.E))
                {
                    // During an upgrade, E offers to finish it with medals. It is priced on
                    // upgrade time minus upgrade progress.
                    if (building_.isUpgrade_)
                    {
                        int medal = TimeManager.GetSkipTimeMedal(building_.GetUpgradeTime(-1) - building_.progressUpgradeTime_);

                        if (!apdat_.CheckMedal(medal))
                        {
                            return Push(string.Empty, 2, medal);
                        }
                        dialog_ = MakeDialog(LT("メダルを使って、\nすぐ終わらせます"), LT(BUTTONSTR_HAI_IIE));
                        dialog_.dialogId_ = 104;
                        // arg1_ makes the 104 handler take the upgrade branch even if construction
                        // or a lab task is also running.
                        dialog_.arg1_ = TYPE_BUILD_UPGRADE;
                        return Push(dialog_);
                    }

                    // At maximum level, E does nothing.
                    if (building_.level_ >= building_.model_.GetLevelMax())
                    {
                        return true;
                    }

                    long cost = building_.GetUpgradeCost(-1);

                    // Without enough money, a message with kind 0 and the cost is pushed;
                    // otherwise the upgrade dialog opens, and its yes is handled at the top.
                    if (!apdat_.CheckMoney(cost))
                    {
                        return Push(LT("お金が足りません"), 0, cost);
                    }

                    dialog_ = new SubForm(TYPE_BUILD_UPGRADE);
                    dialog_.building_ = building_;

                    return Push(dialog_);
                }
                else if (apdat_.IsPushSoftLabel(3))
                {
                    return Pop();
                }
                else if (apdat_.IsPushSoftLabel(36) &&
                         apdat_.frmGame_.ReplaceMode(building_.mapchip_))
                {
                    // ReplaceMode is called only when soft label 36 is pressed. Only if it accepts
                    // this building's map chip does the app switch to the game form.
                    return formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
                }
            }

            // No input acted this frame, so the screen stays.
            return true;
        }

        /// <summary>
        /// Runs the head picker. value1_ counts frames since the last touch, and a swipe decision
        /// closes the picker with the chosen index.
        /// </summary>
        private bool TYPE_HEAD_SELECT_Update()
        {
            // The counter starts at 1 on a touch and then rises by one each frame. A touch held
            // down keeps it at 1, because the touch check runs after the increment.
            if (value1_ > 0)
            {
                value1_++;
            }

            if (swipeBox_.IsTouch())
            {
                value1_ = 1;
            }

            // A decision has priority over the back label.
            if (swipeBox_.GetDecide() != -1)
            {
                return Pop(swipeBox_.GetDecide());
            }
            else if (apdat_.IsPushSoftLabel(3))
            {
                return Pop();
            }
            return true;
        }

        /// <summary>
        /// Runs the parts list for one car slot. ary1_ holds DataPack rows, select_ is the row,
        /// car_ and arg1_ name the car and slot, and parts_ is the part already fitted.
        /// </summary>
        private bool TYPE_EQUIP_PARTS_Update()
        {
            if (dialog_ != null)
            {
                // The parts info dialog needs no handling beyond clearing it below.
                if (dialog_.type_ == TYPE_PARTS_INFO)
                {
                }
                else if (dialog_.type_ == TYPE_COMPOSE_MATERIAL &&
                         dialog_.result_ != -1)
                {
                    // A compose result other than -1 closes the list with 1.
                    return Pop(1);
                }

                dialog_ = null;
            }

            // Selection and both actions work only when the list has rows. The mode and back
            // labels below work in every case.
            if (ary1_.Size() > 0)
            {
                ScrollControl(ary1_.Size(), 5);

                if (canvas_.CheckKeyPulse(KeyCode.A))
                {
                    // A row may be null, and then p stays null.
                    DataPack data = (DataPack)ary1_.ElementAt(select_);
                    Parts p = null;
                    if (data != null)
                    {
                        p = data.Get<Parts>();
                    }

                    // Rows whose opt_[0] is 0 are refused with a message. For parts type id 10 the
                    // message names the part; otherwise it names the parts type.
                    if (data != null &&
                        data.opt_ != null &&
                        data.opt_[0] == 0)
                    {
                        if (p.GetPartsType().id_ == 10)
                        {
                            return Push(LT("<0>は既に装着されてます", p.GetData().name_));
                        }
                        return Push(LT("<0>ﾊﾟｰﾂが装着済みです", p.GetPartsType().name_));
                    }

                    // Choosing the fitted part changes nothing and just closes. Any other row is
                    // passed to SetEquip, including a null row, which gives null and uses sound
                    // 225 in place of 228.
                    if (p != parts_)
                    {
                        car_.SetEquip(arg1_, p);
                        if (p != null)
                        {
                      		apdat_.PlaySe(228);
                      	}
                      	else
                      	{
                        	apdat_.PlaySe(225);
                        }
                        // Vibration and clearing touch guide 16 run only when the slot's part
                        // changed.
                        AppData.Vibrator(10);
                        apdat_.ClearTouchGuide(16);
                    }

                    return Pop();
                }
                else if (canvas_.CheckKeyPulse(KeyCode.E) && ary1_.ElementAt(select_) != null)
                {
                    // E opens composing for the row's part. Null rows are skipped by the
                    // condition.
                    DataPack data = (DataPack)ary1_.ElementAt(select_);
                    dialog_ = new SubForm(TYPE_COMPOSE_MATERIAL);
                    dialog_.parts_ = data.Get<Parts>();
                    return Push(dialog_);
                }
            }

            // mode_ switches between 0 and 1, the same way as in the store.
            if (apdat_.IsPushSoftLabel(30))
            {
                mode_ = ((mode_ + 1) % 2);
            }

            // The back label is tested separately from the mode label, so both can act on the same
            // frame.
            if (apdat_.IsPushSoftLabel(3))
            {
                return Pop();
            }

            return true;
        }
    }
}
