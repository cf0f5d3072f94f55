using bririlin.unity.graph;
using bririlin.unity.math;
using bririlin.unity.m3d4.util3d;
using System;
using game;
using game.map;
using main;

namespace form
{

    public partial class RaceForm : MyFormBase
    {

        private void RaceUpdate()
        {

            errLine_ = 10;
            Script();

            errLine_ = 11;

            errLine_ = 12;

            errLine_ = MODE_SIGNAL;
            apdat_.resCom_.seb[0].Frame();
            apdat_.resCom_.seb[1].Frame();

            errLine_ = MODE_WCHAMPCELEMONY;
            errLine_ = 133;
            game.map.Map mapRace = apdat_.mapRace_;
            Util.ArrayInit(mapRace.onMap_, false);
            for (int i = 0; i < apdat_.allHumans_.Size(); i++)
            {
                Human human = (Human)apdat_.allHumans_.ElementAt(i);
                if ((human.GetH() <= 0f))
                {
                    MapChip mapChip = mapRace.GetMapChip(human.x_, human.y_, true);
                    if (mapChip != null)
                    {
                        mapRace.onMap_[mapChip.GetYi()][mapChip.GetXi()] = true;
                    }
                }
            }
            for (int j = 0; j < mapRace.onMap_.Length; j++)
            {
                for (int k = 0; k < mapRace.onMap_[j].Length; k++)
                {
                    if (mapRace.onMap_[j][k])
                    {
                        mapRace.onMapTime_[j][k] = AppData.ClampMax(mapRace.onMapTime_[j][k] + 6, 10);
                    }
                    else
                    {
                        mapRace.onMapTime_[j][k] = AppData.ClampMin(mapRace.onMapTime_[j][k] - 2, 0);
                    }
                }
            }
            long num = java.lang.JSystem.CurrentTimeMillis();
            int num2 = -1;
            int num3;
            if (focusGoal_)
            {
                num3 = focusGoalWait_;
                focusGoalWait_ = num3 + 1;
                if (((num3 + 1) > 80) && (players_.Length >= 2))
                {
                    Human human2 = players_[(focusIndex_ + 1) % players_.Length];
                    if (!human2.goal_ && !human2.destroy_)
                    {
                        focusIndex_ = (focusIndex_ + 1) % players_.Length;
                        int[] cameraPos = GetCameraPos();
                        SetCursor(cameraPos[0], cameraPos[1]);
                    }
                }
            }
            float speedRevision = 1f;

            // This loop runs exactly once. Its body is the per-frame simulation order: rank links,
            // pacing, control, brake lamps, KERS, car collision, separation, wall collision, then
            // movement. Each later step reads the state the earlier one left, so the order must
            // not change.
            for (int i = 0; i < 1; i++)
            {
                errLine_ = 134;
                //順位を整える
                for (num2 = apdat_.allHumans_.Size() - 1; num2 >= 0; num2--)
                {
                    Human human = (Human)apdat_.allHumans_.ElementAt(num2);

                    rankCars_[human.rank_] = human;

                    human.betweenRevision_ = 1f;

                    // The preferred gap to the car ahead is re-rolled when it is unset. It is also
                    // re-rolled at random about once in 50 frames, within the range 40 to 80
                    // inclusive.
                    if (human.betweenDistance_ <= 0 || Util.Random(50) == 0)
                    {
                        human.betweenDistance_ = 40 + Util.Random(41);
                    }
                }
                int num4 = 0;
                for (int k = 0; k < rankCars_.Length; k++)
                {
                    if (rankCars_[k] == null || rankCars_[k].dataRank_ == -1)
                    {
                        break;
                    }
                    num4++;
                }
                // This builds a doubly linked chain in race order over the num4 ranked cars before
                // the first empty or unranked slot. The leader has no front car and the last of
                // them has no back car.
                for (int l = 0; l < num4; l++)
                {
                    rankCars_[l].frontCar_ = ((l != 0) ? rankCars_[l - 1] : null);
                    rankCars_[l].backCar_ = ((l != num4 - 1) ? rankCars_[l + 1] : null);
                }
                // Pacing for non-player cars. Each car looks at the nearest still-racing
                // non-player car behind it and adjusts only against that one car, because of the
                // break below. Cars with team_ 0 are never paced this way.
                for (int m = rankCars_.Length - 1; m >= 0; m--)
                {
                    Human human = rankCars_[m];
                    if (human != null && human.team_ != 0 && !human.goal_ && !human.destroy_)
                    {
                        int num5 = 0;
                        if (human.startCornering_)
                        {
                            num5 = 4;
                        }
                        for (Human backCar_ = human.backCar_; backCar_ != null; backCar_ = backCar_.backCar_)
                        {
                            if (backCar_.team_ != 0 && !backCar_.goal_ && !backCar_.destroy_)
                            {
                                // A stronger car (lower dataRank_) that is stuck behind halves its
                                // own pace and doubles the pace of the car in front, so they swap.
                                // It also forces that car's cornering level to 4.
                                if (human.dataRank_ > backCar_.dataRank_)
                                {
                                    human.betweenRevision_ /= 2f;
                                    backCar_.betweenRevision_ *= 2f;
                                    if (backCar_.corneringRevision_ < 4)
                                    {
                                        backCar_.ChangeCorneringRevision(4);
                                    }
                                }
                                else
                                {
                                    // Here the car ahead eases its pace toward a factor that
                                    // depends on its dataRank_, scaled by the gap. At half of
                                    // betweenDistance_ the factor is num6. As the gap shrinks
                                    // toward zero the factor moves toward 1. Cornering is raised
                                    // only while the follower is within betweenDistance_.
                                    float distDifference = backCar_.GetDistDifference(human);
                                    float num6 = Graph.Easing(3f, 3f, (float)(apdat_.mapRace_.entry_.entries_ + 1), human.dataRank_, 0f);
                                    float num7 = Graph.Easing(num6, 1f, (float)(backCar_.betweenDistance_ / 2), distDifference - (float)(backCar_.betweenDistance_ / 2), 0f);
                                    human.betweenRevision_ *= num7;
                                    if (distDifference < (float)backCar_.betweenDistance_)
                                    {
                                        int num8 = backCar_.corneringRevision_;
                                        // The cornering level cycles: level 4 wraps back to 1, and
                                        // levels 0 to 3 step up but are capped at 3. The car keeps
                                        // the highest level demanded, starting from 4 if it has
                                        // startCornering_ set.
                                        if (num8 == 4)
                                        {
                                            num8 = 1;
                                        }
                                        else
                                        {
                                            num8 = AppData.ClampMax(num8 + 1, 3);
                                        }
                                        if (num5 < num8)
                                        {
                                            num5 = num8;
                                        }
                                    }
                                }
                                break;
                            }
                        }
                        human.ChangeCorneringRevision(num5);
                    }
                }
                for (num2 = apdat_.allHumans_.Size() - 1; num2 >= 0; num2--)
                {
                    Human human3 = (Human)apdat_.allHumans_.ElementAt(num2);

                    if (human3.brakeLamp_)
                    {
                        num3 = human3.brakeLampFrame_;
                        human3.brakeLampFrame_ = num3 + 1;
                        // The brake lamp stays lit for 5 frames after SetBrakeLamp. Keep this
                        // value in step with whatever resets brakeLampFrame_.
                        if ((num3 + 1) >= 5)
                        {
                            human3.brakeLamp_ = false;
                        }
                    }
                    // Snapshot of the speed before Control runs. The brake-lamp and KERS passes
                    // compare against it, so it must be taken before the control loop.
                    human3.oldRapid_ = human3.rapid_;

                    human3.isWind_ = false;
                    human3.checkBrake_ = false;

                    float rankDiffRevision = human3.GetRankDiffRevision();

                    // A value of 0.1 or below is treated as uninitialised, so the target is taken
                    // at once with no smoothing.
                    if (human3.rankDiffRevision_ <= 0.1f)
                    {
                        human3.rankDiffRevision_ = rankDiffRevision;
                    }
                    else if (rankDiffRevision != human3.rankDiffRevision_)
                    {
                        human3.rankDifRevChange_++;
                        if (rankDiffRevision < human3.rankDiffRevision_)
                        {//戻る時
                            // When returning toward a lower target, the gap is closed by 1/5 per
                            // frame. When drifting to a higher target, nothing happens for the
                            // first 40 frames of change. After that the divisor eases from 20
                            // toward 40 over the next 60 frames, so the value follows more slowly
                            // the longer the change has lasted.
                            human3.rankDiffRevision_ += (rankDiffRevision - human3.rankDiffRevision_) / 5f;
                        }
                        else if (rankDiffRevision > human3.rankDiffRevision_)
                        {//離れる時
                            if (human3.rankDifRevChange_ > 40)
                            {
                                float num5 = Graph.Easing(20f, 40f, 60f, human3.rankDifRevChange_ - 40, 0f);
                                human3.rankDiffRevision_ += (rankDiffRevision - human3.rankDiffRevision_) / num5;
                            }
                        }
                    }
                    else
                    {
                        human3.rankDifRevChange_ = 0;
                    }

                    human3.oldPaintX_ = human3.x_;

                    human3.oldPaintY_ = human3.y_;
                }
                for (num2 = apdat_.allHumans_.Size() - 1; num2 >= 0; num2--)
                {
                    Human controlHuman = (Human)apdat_.allHumans_.ElementAt(num2);
                    if (!controlHuman.destroy_)
                    {
                        // An ArithmeticException in one car's control is swallowed, so the car
                        // keeps its previous state and the remaining cars still run this frame.
                        // The same pattern repeats for the collision, separation, wall and
                        // movement steps.
                        try
                        {
                            controlHuman.Control(-1, speedRevision);
                        }
                        catch (ArithmeticException)
                        {
                        }
                    }
                }
                for (num2 = apdat_.allHumans_.Size() - 1; num2 >= 0; num2--)
                {
                    Human human4 = (Human)apdat_.allHumans_.ElementAt(num2);
                    float maxRapid = human4.GetMaxRapid();
                    // The lamp lights only when speed falls by more than 0.01 and both the old and
                    // new speeds are below the car's maximum. The second condition keeps a speed
                    // clamp above the maximum from counting as braking.
                    if (human4.rapid_ < human4.oldRapid_ - 0.01f && human4.rapid_ < maxRapid && human4.oldRapid_ < maxRapid)
                    {
                        human4.SetBrakeLamp();
                    }
                }
                //KERS
                for (num2 = apdat_.allHumans_.Size() - 1; num2 >= 0; num2--)
                {
                    Human human5 = (Human)apdat_.allHumans_.ElementAt(num2);
                    float maxRapid2 = human5.GetMaxRapid();
                    // KERS is charged for non-player cars always, and for player cars only when
                    // save flag 1048576 is set. chargeKers_ is reset every frame, so it holds only
                    // this frame's charge.
                    if (human5.team_ != 0 || apdat_.Check(1048576))
                    {
                        human5.chargeKers_ = 0f;
                        if (human5.rapid_ < human5.oldRapid_)
                        {
                            if (human5.userBrake_ || (human5.rapid_ < maxRapid2 && human5.oldRapid_ < maxRapid2))
                            {
                                // The charge is proportional to the speed lost times the previous
                                // speed, and doubled when the user brakes. For example, dropping
                                // from 20 to 15 gives 5 × 20 / 10 = 10, or 20 with the user brake.
                                float num9 = (human5.oldRapid_ - human5.rapid_) * human5.oldRapid_ / 10f;
                                if (human5.userBrake_)
                                {
                                    num9 *= 2f;
                                }
                                human5.chargeKers_ = num9;
                                human5.AddKers(num9);
                            }
                        }
                    }
                }
                //車同士の衝突判定
                for (num2 = apdat_.allHumans_.Size() - 1; num2 >= 0; num2--)
                {
                    Human human6 = (Human)apdat_.allHumans_.ElementAt(num2);

                    if (!human6.destroy_)
                    {
                        try
                        {
                            human6.CollisionCar(speedRevision);
                        }
                        catch (ArithmeticException)
                        {
                        }
                    }
                }
                //車同士の反発
                for (num2 = apdat_.allHumans_.Size() - 1; num2 >= 0; num2--)
                {
                    Human human7 = (Human)apdat_.allHumans_.ElementAt(num2);
                    if (!human7.destroy_)
                    {
                        try
                        {
                            human7.Rejected();
                        }
                        catch (ArithmeticException)
                        {
                        }
                    }
                }
                //壁&格子衝突判定
                for (num2 = apdat_.allHumans_.Size() - 1; num2 >= 0; num2--)
                {
                    Human human8 = (Human)apdat_.allHumans_.ElementAt(num2);
                    if (!human8.destroy_)
                    {
                        try
                        {
                            human8.CollisionWall(speedRevision);
                        }
                        catch (ArithmeticException)
                        {
                        }
                    }
                }
                //移動
                for (num2 = apdat_.allHumans_.Size() - 1; num2 >= 0; num2--)
                {
                    Human human9 = (Human)apdat_.allHumans_.ElementAt(num2);

                    if (!human9.destroy_)
                    {
                        // The goal flag is captured before Move so that the transition to
                        // goalReserve_ can be detected and counted exactly once, in the frame it
                        // happens.
                        bool flag = human9.goalReserve_;
                        try
                        {
                            human9.Move(speedRevision);
                            human9.startFrames_++;
                        }
                        catch (ArithmeticException e)
                        {
                        }
                        if (human9.goalReserve_ && !flag)
                        {
                            // One entry is queued per car that reserves its goal this frame. If
                            // that car is the focused player, the camera switch countdown starts.
                            controlTower_.AddElement(new int[1]);
                            if (human9 == players_[focusIndex_])
                            {
                                focusGoal_ = true;
                                focusGoalWait_ = 0;
                            }
                        }
                    }
                }
                errLine_ = 135;
            }
            //retire
            java.util.Vector vector = null;
            // Update returning false marks a car for removal. Removal is collected and done after
            // the loop, so allHumans_ is not modified while it is being iterated. Check positions
            // for players are cleared whenever the car is finished, destroyed or the state is not
            // 2.
            for (int j = apdat_.allHumans_.Size() - 1; j >= 0; j--)
            {
                Human human = (Human)apdat_.allHumans_.ElementAt(j);
                try
                {
                    bool flag2 = human.Update(-1);
                    if (!flag2)
                    {
                        if (vector == null)
                        {
                            vector = new java.util.Vector();
                        }
                        vector.AddElement(human);
                    }
                    else
                    {
                        human.RecordPosition();
                        if (human.team_ == 0)
                        {
                            human.AddCheckPosition();
                            if (human.goal_ || human.destroy_ || state_ != 2)
                            {
                                human.ResetCheckPosition();
                            }
                        }
                    }
                }
                catch (ArithmeticException ex)
                {
                }
            }
            if (vector != null)
            {
                for (int l = 0; l < vector.Size(); l++)
                {
                    try
                    {
                        apdat_.RemoveHuman((Human)vector.ElementAt(l));
                    }
                    catch (Exception ex2)
                    {
                    }
                }
            }
            // Save slot 121 makes this one-time hint appear only once per save. It fires the first
            // time the focused car, still racing, has an aero level above 0.
            if (apdat_.save_.ints[121] == 0)
            {
                Human focusCar = GetFocusCar();
                if (!focusCar.goal_ && !focusCar.destroy_)
                {
                    if (focusCar.GetAeroLevel() > 0)
                    {
                        focusCar.SetFukidashi(56, 40, 0, 0);
                        apdat_.save_.ints[121] = 1;
                        dforceEvent_ = 1;
                    }
                }
            }
            if (dforceEvent_ > 0)
            {
                // The counter runs from 1 up to 39 and then wraps to 0, which stops it. At 30
                // frames after the hint, event 443 fires with the focused driver's name.
                dforceEvent_ = (dforceEvent_ + 1) % 40;
                if (dforceEvent_ == 30)
                {
                    apdat_.ExecEvent(443, GetFocusCar().driver_.name_, null);
                }
            }
            for (int m = cows_.Count - 1; m >= 0; m--)
            {
                Cow cow = cows_[m];
                cow.frame_++;
                if (cow.frame_ >= 120)
                {
                    cows_.RemoveAt(m);
                }
            }
            for (int n = bulltes_.Count - 1; n >= 0; n--)
            {
                Bullet bullet = bulltes_[n];
                // dir_ is mapped to a whole-degree angle in 45° steps. The x component is doubled
                // before normalising, so the unit vector (num11, num12) follows the stretched
                // on-screen direction rather than the raw angle.
                int num10 = bullet.dir_ * 45 + 45;
                float num11 = FastMath.Sin(num10) * 2f;
                float num12 = -FastMath.Cos(num10) / 1f;
                float num13 = FastMath.Sqrt(num11 * num11 + num12 * num12);
                num11 /= num13;
                num12 /= num13;
                float num14 = num11 * bullet.speed_;
                float num15 = num12 * bullet.speed_;
                float num16 = FastMath.Sqrt(num14 * num14 + num15 * num15);
                // Scenery is probed in sub-steps of about 5 units, with at least 1 step. For
                // example, a step length of 23 gives 4 probes.
                int num17 = AppData.ClampMin((int)(num16 / 5f), 1);
                bool flag3 = false;
                float x_ = 0f;
                float y_ = 0f;
                Vector3D vector2 = new Vector3D(bullet.x_, 0f, bullet.y_);
                Vector3D vector3 = new Vector3D(bullet.x_ + num14, 0f, bullet.y_ + num15);
                // On the bullet's first frame the hit segment is extended 25 units back along its
                // path, so cars overlapping the muzzle are still caught.
                if (bullet.frame_ == 0)
                {
                    vector2.Set(vector2.GetX() - num11 * 25f, 0f, vector2.GetZ() - num12 * 25f);
                }
                Human human10 = null;
                float num18 = float.MaxValue;
                int num19;
                for (num19 = 0; num19 < apdat_.allHumans_.Size(); num19++)
                {
                    Human human11 = (Human)apdat_.allHumans_.ElementAt(num19);
                    // Only cars of type 1 that have a car model, belong to another team and are
                    // not already blown can be hit. Height must lie within 18 units above the
                    // car's base.
                    if (human11.type_ == 1 && human11.car_ != null && bullet.team_ != human11.team_ && human11.blow_ <= 0)
                    {
                        float num20 = 13f;
                        Vector3D a = new Vector3D(human11.x_, 0f, human11.y_);
                        if (human11.h_ <= bullet.h_ && bullet.h_ <= human11.h_ + 18f)
                        {
                            Vector3D crossVector = new Vector3D();
                            if (BririlinMath.CheckHitLineCircle(vector2, vector3 - vector2, a, num20, crossVector))
                            {
                                float num21 = crossVector.GetX() - vector2.GetX();
                                float num22 = crossVector.GetZ() - vector2.GetZ();
                                float num23 = num21 * num21 + num22 * num22;
                                // The nearest hit along the segment wins, compared by squared
                                // distance from the segment start. Endpoint-only hits are measured
                                // to the car centre instead.
                                if (num18 > num23)
                                {
                                    num18 = num23;
                                    human10 = human11;
                                }
                            }
                            else if (BririlinMath.CheckHitPointCircle(a, vector3, num20) || BririlinMath.CheckHitPointCircle(a, vector2, num20))
                            {
                                float num24 = human11.x_ - vector2.GetX();
                                float num25 = human11.y_ - vector2.GetZ();
                                float num26 = num24 * num24 + num25 * num25;
                                if (num18 > num26)
                                {
                                    num18 = num26;
                                    human10 = human11;
                                }
                            }
                        }
                    }
                }
                if (human10 != null)
                {
                    apdat_.AddEffectBomb(human10.x_, human10.y_, bullet.h_);
                    apdat_.PlaySe(75);
                    x_ = human10.x_;
                    y_ = human10.y_;
                    human10.blow_ = 1;
                    human10.blowScale_ = 40;
                    human10.blowTime_ = MODE_RESULT_RIVAL;
                    human10.blowSpin_ = true;
                    // A hit car spins out and keeps only 10% of its speed. blow_ > 0 then shields
                    // it from further bullets.
                    human10.rapid_ *= 0.1f;
                    flag3 = true;
                }
                if (!flag3)
                {
                    int[] cellLocation = apdat_.mapRace_.GetCellLocation((int)vector3.GetX(), (int)vector3.GetZ());
                    // The bullet ends when its next position leaves the map grid, or once it has
                    // flown 100 frames.
                    if (cellLocation[0] < 0 || cellLocation[1] < 0 || cellLocation[0] >= apdat_.mapRace_.GetWidthNum() || cellLocation[1] >= apdat_.mapRace_.GetHeightNum() || bullet.frame_ >= 100)
                    {
                        flag3 = true;
                        x_ = vector3.GetX();
                        y_ = vector3.GetZ();
                        apdat_.AddEffectBomb(vector3.GetX(), vector3.GetZ(), bullet.h_);
                        apdat_.PlaySe(75);
                    }
                }
                if (!flag3)
                {
                    System.Collections.Generic.List<MapChip> list = new System.Collections.Generic.List<MapChip>();
                    for (num19 = 0; num19 < num17; num19++)
                    {
                        float num27 = bullet.x_ + Graph.Easing(0f, num14, (float)num17, (float)(num19 + 1), 0f);
                        float num28 = bullet.y_ + Graph.Easing(0f, num15, (float)num17, (float)(num19 + 1), 0f);
                        MapChip mapChip2 = apdat_.mapRace_.GetMapChip(num27, num28, true);
                        if (mapChip2 != null)
                        {
                            int collisionType_ = mapChip2.GetModel().collisionType_;
                            // Each chip is tested once, even if several sub-steps land on it. The
                            // first confirmed hit stops probing, so the bullet hits at most one
                            // chip per frame.
                            if (collisionType_ != -1 && !list.Contains(mapChip2))
                            {
                                list.Add(mapChip2);
                                Vector3D vector4 = new Vector3D(num27, 0f, num28);
                                int frame = mapChip2.GetFrame();
                                flag3 = true;
                                float drawX = mapChip2.GetDrawX();
                                float drawY = mapChip2.GetDrawY();
                                if (collisionType_ == 1)
                                {
                                    flag3 = BririlinMath.CheckHitLineCircle(vector2, vector3 - vector2, new Vector3D(drawX + 30f, 0f, drawY + 15f), 8f, vector4);
                                }
                                else if (collisionType_ == 2)
                                {
                                    flag3 = false;
                                    float[] crossResult = new float[2];
                                    // Type 2 chips use one line segment per frame value. Frames 2
                                    // and 6 and any other value have no segment, so the bullet
                                    // passes through them.
                                    if (frame == 0)
                                    {
                                        flag3 = BririlinMath.CheckHitLine(drawX, drawY + 15f, drawX + 30f, drawY + 30f, vector2.GetX(), vector2.GetZ(), vector3.GetX(), vector3.GetZ(), crossResult);
                                    }
                                    if (frame == 1)
                                    {
                                        flag3 = BririlinMath.CheckHitLine(drawX + 30f, drawY + 30f, drawX + 60f, drawY + 15f, vector2.GetX(), vector2.GetZ(), vector3.GetX(), vector3.GetZ(), crossResult);
                                    }
                                    if (frame == 3)
                                    {
                                        flag3 = BririlinMath.CheckHitLine(drawX, drawY + 15f, drawX + 60f, drawY + 15f, vector2.GetX(), vector2.GetZ(), vector3.GetX(), vector3.GetZ(), crossResult);
                                    }
                                    if (frame == 4)
                                    {
                                        flag3 = BririlinMath.CheckHitLine(drawX + 30f, drawY, drawX + 60f, drawY + 15f, vector2.GetX(), vector2.GetZ(), vector3.GetX(), vector3.GetZ(), crossResult);
                                    }
                                    if (frame == 5)
                                    {
                                        flag3 = BririlinMath.CheckHitLine(drawX, drawY + 15f, drawX + 30f, drawY, vector2.GetX(), vector2.GetZ(), vector3.GetX(), vector3.GetZ(), crossResult);
                                    }
                                    if (frame == 7)
                                    {
                                        flag3 = BririlinMath.CheckHitLine(drawX, drawY + 15f, drawX + 60f, drawY + 15f, vector2.GetX(), vector2.GetZ(), vector3.GetX(), vector3.GetZ(), crossResult);
                                    }
                                    if (flag3)
                                    {
                                        vector4.Set(crossResult[0], 0f, crossResult[1]);
                                    }
                                }
                                else if (collisionType_ == 3)
                                {
                                    flag3 = false;
                                    float[] crossResult2 = new float[2];
                                    if (frame < 50)
                                    {
                                        flag3 = BririlinMath.CheckHitLine(drawX + 30f, drawY, drawX + 60f, drawY + 15f, vector2.GetX(), vector2.GetZ(), vector3.GetX(), vector3.GetZ(), crossResult2);
                                    }
                                    else if (frame < 100)
                                    {
                                        flag3 = BririlinMath.CheckHitLine(drawX + 30f, drawY, drawX, drawY + 15f, vector2.GetX(), vector2.GetZ(), vector3.GetX(), vector3.GetZ(), crossResult2);
                                    }
                                    else if (frame < 150)
                                    {
                                        flag3 = BririlinMath.CheckHitLine(drawX, drawY + 15f, drawX + 60f, drawY + 15f, vector2.GetX(), vector2.GetZ(), vector3.GetX(), vector3.GetZ(), crossResult2);
                                    }
                                    if (flag3)
                                    {
                                        vector4.Set(crossResult2[0], 0f, crossResult2[1]);
                                    }
                                }
                                else if (collisionType_ == 4)
                                {
                                    flag3 = false;
                                    float[] crossResult3 = new float[2];
                                    if (frame < 50)
                                    {
                                        flag3 = BririlinMath.CheckHitLine(drawX + 15f, drawY + 7f, drawX + 45f, drawY + 22f, vector2.GetX(), vector2.GetZ(), vector3.GetX(), vector3.GetZ(), crossResult3);
                                    }
                                    else if (frame < 100)
                                    {
                                        flag3 = BririlinMath.CheckHitLine(drawX + 45f, drawY + 7f, drawX + 15f, drawY + 22f, vector2.GetX(), vector2.GetZ(), vector3.GetX(), vector3.GetZ(), crossResult3);
                                    }
                                    else if (frame < 150)
                                    {
                                        flag3 = BririlinMath.CheckHitLine(drawX, drawY + 15f, drawX + 60f, drawY + 15f, vector2.GetX(), vector2.GetZ(), vector3.GetX(), vector3.GetZ(), crossResult3);
                                    }
                                    if (flag3)
                                    {
                                        vector4.Set(crossResult3[0], 0f, crossResult3[1]);
                                    }
                                }
                                if (flag3)
                                {
                                    // Chips flagged 256 are destructible and are destroyed by the
                                    // hit. Other chips only stop the bullet.
                                    if (mapChip2.Check(256))
                                    {
                                        apdat_.mapRace_.Destruct(mapChip2, true, true, false);
                                    }
                                    apdat_.AddEffectBomb(vector4.GetX(), vector4.GetZ(), bullet.h_);
                                    apdat_.PlaySe(75);
                                    x_ = vector4.GetX();
                                    y_ = vector4.GetZ();
                                    break;
                                }
                            }
                        }
                    }
                }
                if (flag3)
                {
                    // On impact the bullet is projected onto its own direction line at the hit
                    // point. This keeps the smoke trail straight even when the hit point was a car
                    // centre that lies off the line.
                    float num29 = BririlinMath.DotProduct(num11, num12, x_ - bullet.x_, y_ - bullet.y_);
                    bullet.x_ = bullet.x_ + num11 * num29;
                    bullet.y_ = bullet.y_ + num12 * num29;
                }
                else
                {
                    bullet.x_ = bullet.x_ + num14;
                    bullet.y_ = bullet.y_ + num15;
                }
                // The trail is drawn from the last trail point up to 30 units behind the bullet,
                // with one smoke puff every 6 units.
                float num30 = bullet.x_ - num11 * 30f;
                float num31 = bullet.y_ - num12 * 30f;
                float h_ = bullet.h_;
                float num32 = num30 - bullet.locusX_;
                float num33 = num31 - bullet.locusY_;
                float num34 = FastMath.Sqrt(num32 * num32 + num33 * num33);
                num32 /= num34;
                num33 /= num34;
                for (int num35 = 0; num35 < num34; num35 += 6)
                {
                    apdat_.AddEffectLocusSmoke(bullet.locusX_ + num32 * num35, bullet.locusY_ + num33 * num35, bullet.locusH_, 0f, 0f);
                }
                bullet.locusX_ = num30;
                bullet.locusY_ = num31;
                bullet.locusH_ = h_;
                bullet.frame_++;
                if (flag3)
                {
                    bulltes_.RemoveAt(n);
                }
            }
            bool flag4 = false;
            for (num2 = apdat_.allHumans_.Size() - 1; num2 >= 0; num2--)
            {
                Human human12 = (Human)apdat_.allHumans_.ElementAt(num2);
                // A player car that has been irregular for 40 or more counts, or any car in an
                // irregular position, asks for a restart. Clearing that condition during the
                // slide-in or hold reverses the transition.
                if ((human12.team_ == 0 && human12.irregularCount_ >= 40) || human12.CheckIrregularPosition())
                {
                    flag4 = true;
                }
            }
            // Restart modes: 0 idle, 1 banner sliding in, 3 held at centre, 2 sliding out. The
            // slide-in moves 1/5 of the remaining distance per frame, clamped to between 0.2 and 5
            // units.
            if (flag4)
            {
                if (restartMode_ == 0 || restartMode_ == 2)
                {
                    SetRestartMode(1);
                }
            }
            else if (restartMode_ == 1 || restartMode_ == 3)
            {
                SetRestartMode(2);
            }
            if (restartMode_ == 1)
            {
                float num36 = view_.GetGameWidth() / 2;
                if (num36 < restartX_)
                {
                    restartX_ += AppData.Clamp((num36 - restartX_) / 5f, -5f, -0.2f);
                }
                else
                {
                    SetRestartMode(3);
                }
            }
            else if (restartMode_ == 2)
            {
                restartX_ += Graph.Easing(0f, 10f, 10f, restartFrame_, 0f);
                if (restartX_ > view_.GetGameWidth() + 30)
                {
                    SetRestartMode(0);
                }
            }
            else if (restartMode_ == 3 && restartFrame_ > 40)
            {
                restore();
                isRetry_ = true;
                Init();
                apdat_.AutoSave();
                restartMode_ = 0;
                return;
            }
            if (restartMode_ != 0)
            {
                restartFrame_++;
            }
            audienceMan_.Update();
            if (state_ == 2 || state_ == 3)
            {
                for (int num37 = 0; num37 < apdat_.allHumans_.Size(); num37++)
                {
                    Human human13 = (Human)apdat_.allHumans_.ElementAt(num37);
                    if (human13.team_ == 0 && !human13.destroy_ && !human13.goal_)
                    {
                        audienceMan_.Attention(human13, GetFocusCar() == human13);
                    }
                }
            }
            if (state_ != 3)
            {
                // Ranks are recalculated with a bubble sort. Finished cars (goalTime_ not -1) come
                // first, ordered by earlier goal time. Unfinished cars follow, ordered by greater
                // total distance. Distance is clamped to fit a long. calcRankBuf_ must not be
                // longer than humans_[1].
                for (int num38 = 0; num38 < calcRankBuf_.Length; num38++)
                {
                    Human human14 = (Human)apdat_.humans_[1].ElementAt(num38);
                    calcRankBuf_[num38][0] = num38;
                    calcRankBuf_[num38][1] = human14.goalTime_;
                    calcRankBuf_[num38][2] = (long)AppData.ClampMax(human14.movingTotalPosition_, 9.223372E+18f);
                }
                for (int num39 = 0; num39 < calcRankBuf_.Length - 1; num39++)
                {
                    for (int num40 = calcRankBuf_.Length - 1; num40 > num39; num40--)
                    {
                        long[] array = calcRankBuf_[num40 - 1];
                        long[] array2 = calcRankBuf_[num40];
                        bool flag5 = false;
                        if (array[1] == -1 && array2[1] == -1)
                        {
                            if (array[2] < array2[2])
                            {
                                flag5 = true;
                            }
                        }
                        else if (array[1] == -1 && array2[1] != -1)
                        {
                            flag5 = true;
                        }
                        else if (array[1] != -1 && array2[1] != -1 && array[1] > array2[1])
                        {
                            flag5 = true;
                        }
                        if (flag5)
                        {
                            long[] array7 = calcRankBuf_[num40];
                            calcRankBuf_[num40] = calcRankBuf_[num40 - 1];
                            calcRankBuf_[num40 - 1] = array7;
                        }
                    }
                }
                for (int num43 = 0; num43 < calcRankBuf_.Length; num43++)
                {
                    Human human15 = (Human)apdat_.humans_[1].ElementAt((int)calcRankBuf_[num43][0]);
                    // A player who moved up from rank_ to num43 earns one overtake award per car
                    // passed. Each award names that car's index in racers_, or -1 if the car is
                    // not there.
                    if (human15.rank_ != -1 && human15.rank_ > num43 && human15.team_ == 0)
                    {
                        for (int num44 = num43 + 1; num44 <= human15.rank_; num44++)
                        {
                            Human human17 = (Human)apdat_.humans_[1].ElementAt((int)calcRankBuf_[num44][0]);
                            num2 = -1;
                            for (int num45 = 0; num45 < apdat_.mapRace_.racers_.Count; num45++)
                            {
                                if (apdat_.mapRace_.racers_[num45] == human17)
                                {
                                    num2 = num45;
                                }
                            }
                            human15.AddAcquireExpValue(Human.AcquireExpType.Overtake, new int[]
						{
							num2
						});
                        }
                    }
                }
                for (int num46 = 0; num46 < calcRankBuf_.Length; num46++)
                {
                    Human human18 = (Human)apdat_.humans_[1].ElementAt((int)calcRankBuf_[num46][0]);
                    if (human18.rank_ != -1 && human18.rank_ != num46)
                    {
                        if (showAllRankWait_ == 0)
                        {
                            human18.showRankWait_ = 30;
                        }
                        // On a rank change, a car that is not already boosting may, on a
                        // skill-based roll, trigger skill 129 when it gains places or skill 124
                        // when it loses places, unless that boost is on cooldown.
                        if (!human18.CheckNitro() && !human18.CheckAura() && !human18.CheckAdrenerigicBoost())
                        {
                            if (human18.rank_ < num46 && human18.escapeWait_ <= 0 && human18.escapeBoost_ <= 0 && Util.Random(100) < human18.GetSkillValue(apdat_.skillData_[129]))
                            {
                                human18.escapeBoost_ = 1;
                                human18.SetFukidashi(45, MODE_RESULT_RIVAL, 0, 129);
                            }
                            if (human18.rank_ > num46 && human18.adrenergicWait_ <= 0 && human18.adrenergicBoost_ <= 0 && Util.Random(100) < human18.GetSkillValue(apdat_.skillData_[124]))
                            {
                                human18.adrenergicBoost_ = 1;
                                human18.SetFukidashi(45, MODE_RESULT_RIVAL, 0, 124);
                            }
                        }
                    }
                    // rank_ is overwritten after the comparisons above, so those comparisons still
                    // see last frame's rank.
                    human18.rank_ = num46;
                }
                for (int num47 = 0; num47 < apdat_.humans_[1].Size(); num47++)
                {
                    Human human19 = (Human)apdat_.humans_[1].ElementAt(num47);
                    if (human19.team_ == 0)
                    {
                        if (human19.acquireExpFrame_ > 0)
                        {
                            // Pending experience is moved over in chunks of 1/5 of the remainder,
                            // at least 1, every 4 frames until none is left. The counter then
                            // idles until frame 40 and resets. For example, 23 pending moves 4,
                            // then 3, then 3, and so on.
                            if (human19.acquireExpFrame_ == 1 && human19.acquireExpAdd_ > 0)
                            {
                                int num48 = AppData.ClampMin(human19.acquireExpAdd_ / 5, 1);
                                human19.acquireExpAdd_ -= num48;
                                human19.acquireExp_ += num48;
                                human19.acquireExpTotal_ += num48;
                            }
                            human19.acquireExpFrame_++;
                            if (human19.acquireExpFrame_ > 4 && human19.acquireExpAdd_ > 0)
                            {
                                human19.acquireExpFrame_ = 1;
                            }
                            if (human19.acquireExpFrame_ > 40)
                            {
                                human19.acquireExpFrame_ = 0;
                            }
                        }
                        if (state_ == 2)
                        {
                            bool flag6 = false;
                            int num49 = int.MaxValue; for (int num50 = 0; num50 < apdat_.humans_[1].Size(); num50++)
                            {
                                Human human20 = (Human)apdat_.humans_[1].ElementAt(num50);
                                if (human20.team_ != 0)
                                {
                                    float num51 = human19.x_ - human20.x_;
                                    float num52 = human19.y_ - human20.y_;
                                    float num53 = FastMath.Sqrt(num51 * num51 + num52 * num52);
                                    if (num53 < 80f && human19.rank_ > human20.rank_ && System.Math.Abs(human19.rapid_ - human20.rapid_) < 5f)
                                    {
                                        if (num49 > num53)
                                        {
                                            num49 = (int)num53;
                                        }
                                        flag6 = true;
                                    }
                                }
                            }
                            if (flag6)
                            {
                                human19.circleTime_ += 1;
                                int num54 = Graph.Easing(5, MODE_RESULT_RIVAL, 60, num49 - MODE_RESULT_RIVAL, 0);
                                if (human19.circleTime_ > 10 && human19.circleTime_ % num54 == 0)
                                {
                                }
                            }
                            else
                            {
                                human19.circleTime_ = 0;
                            }
                        }
                    }
                }
            }
            for (int num55 = 0; num55 < apdat_.humans_[1].Size(); num55++)
            {
                Human human21 = (Human)apdat_.humans_[1].ElementAt(num55);
                if (human21.team_ == 0)
                {
                    if (human21.attentionFrame_ > 0)
                    {
                        // This works the same way as the experience transfer, but every 3 frames.
                        if (human21.attentionFrame_ == 1 && human21.attentionAdd_ > 0)
                        {
                            int num56 = AppData.ClampMin(human21.attentionAdd_ / 5, 1);
                            human21.attentionAdd_ -= num56;
                            human21.attention_ += num56;
                        }
                        human21.attentionFrame_++;
                        if (human21.attentionFrame_ > 3 && human21.attentionAdd_ > 0)
                        {
                            human21.attentionFrame_ = 1;
                        }
                        if (human21.attentionFrame_ > 40)
                        {
                            human21.attentionFrame_ = 0;
                        }
                    }
                }
            }
            for (num2 = apdat_.allHumans_.Size() - 1; num2 >= 0; num2--)
            {
                Human human22 = (Human)apdat_.allHumans_.ElementAt(num2);
                // goalReserve_ set during movement becomes goal_ only here, after ranking. This
                // lets the ranking pass still treat the car as racing this frame.
                if (human22.goalReserve_)
                {
                    human22.goal_ = true;
                    human22.goalReserve_ = false;
                    human22.userBrake_ = false;
                    human22.useKers_ = false;
                    if (electricBuillboard_ != null)
                    {
                        electricBuillboard_[4] = 2;
                        electricBuillboard_[5] = 0;
                    }
                    if (human22.nitroSwitch_)
                    {
                        human22.NitroBoost(false);
                    }
                }
            }
            if (showAllRankWait_ > 0)
            {
                showAllRankWait_--;
                if (showAllRankWait_ == 0)
                {
                    for (int num57 = 0; num57 < apdat_.humans_[1].Size(); num57++)
                    {
                        Human human23 = (Human)apdat_.humans_[1].ElementAt(num57);
                        human23.showRankWait_ = 40;
                    }
                }
            }
            errLine_ = 136;
            if (focus_ != null && apdat_.allHumans_.IndexOf(focus_) == -1)
            {
                focus_ = null;
            }
            errLine_ = MODE_RESULT_LICENSE;
            if (tracking_)
            {
                Human human24 = players_[focusIndex_];
                if (!human24.goal_)
                {
                    int[] cameraPos = GetCameraPos();
                    SetCursor(cameraPos[0], cameraPos[1]);
                }
                else
                {
                    SetCursor((int)human24.goalCamX_, (int)human24.goalCamY_);
                }
            }
            if (state_ == 2)
            {
                // The race ends when every player has either reached the goal or has been
                // destroyed for at least 24 frames.
                bool flag7 = true;
                for (int num58 = 0; num58 < players_.Length; num58++)
                {
                    if (!players_[num58].goal_ && (!players_[num58].destroy_ || players_[num58].destroyFrame_ < 24))
                    {
                        flag7 = false;
                    }
                }
                if (flag7)
                {
                    Goal(false);
                }
                else
                {
                    int num59 = 0;
                    for (int num60 = 0; num60 < players_.Length; num60++)
                    {
                        if (players_[num60].destroy_ && players_[num60].destroyFrame_ >= 24)
                        {
                            num59++;
                        }
                    }
                    if (num59 >= players_.Length)
                    {
                        Goal(false);
                    }
                }
            }
            if (electricBuillboard_ != null)
            {
                if (electricBuillboard_[4] == 0)
                {
                    for (int num61 = 0; num61 < apdat_.allHumans_.Size(); num61++)
                    {
                        Human human25 = (Human)apdat_.allHumans_.ElementAt(num61);
                        // The billboard switches to state 1 once any car is within 500 units of
                        // the total race distance. After a goal it shows state 2 for
                        // MODE_WCHAMPCELEMONY frames and then returns to state 1.
                        float num62 = human25.movingTotalPosition_ - apdat_.mapRace_.totalDistance_;
                        if (-500f <= num62)
                        {
                            electricBuillboard_[4] = 1;
                        }
                    }
                }
                else if (electricBuillboard_[4] == 2)
                {
                    electricBuillboard_[5]++;
                    if (electricBuillboard_[5] >= MODE_WCHAMPCELEMONY)
                    {
                        electricBuillboard_[4] = 1;
                        electricBuillboard_[5] = 0;
                    }
                }
            }
        }
    }
}
