/*
 * Advances the race by one step: it runs the script, recomputes which map cells hold grounded
 * cars, moves the camera focus after a goal, and then runs a fixed chain of per-car passes. Those
 * passes are pacing and cornering between cars that are next to each other in rank, then control,
 * brake lamps, KERS charge, car-to-car collision, repulsion, wall collision and movement. After
 * that it removes retired cars, moves bullets and their trails, runs the restart banner modes,
 * re-ranks the racers and pays out awards, and finally checks whether the race is over. Several
 * values carry state from one pass to a later one. oldRapid_ is stored before Control and compared
 * after it. goalReserve_ is set inside Move and only becomes goal_ near the end of the step. rank_
 * keeps last step's order until the ranking pass rewrites it, and the next step's rankCars_ is
 * built from it. A retry started from the restart banner returns early, so the passes after it are
 * skipped for that step.
 */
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

        /// <summary>
        /// One race step. errLine_ is given a new marker value before several stages, so it holds
        /// the last stage the update reached.
        /// </summary>
        private void RaceUpdate()
        {

            errLine_ = 10;
            Script();

            errLine_ = 11;

            errLine_ = 12;

            errLine_ = 13;
            // Both entries of resCom_.seb are advanced one frame on every step, whatever the race
            // state.
            apdat_.resCom_.seb[0].Frame();
            apdat_.resCom_.seb[1].Frame();

            errLine_ = 15;
            errLine_ = 133;
            Map mapRace = apdat_.mapRace_;
            // onMap_ is cleared before it is rebuilt, so a cell is marked only if a car is on it
            // during this step.
            Util.ArrayInit(mapRace.onMap_, false);
            for (int i = 0; i < apdat_.allHumans_.Size(); i++)
            {
                Human human = (Human)apdat_.allHumans_.ElementAt(i);
                // Only cars whose GetH() is zero or below mark a cell, so cars in the air leave
                // the cells under them unmarked.
                if ((human.GetH() <= 0f))
                {
                    // A null chip for the car's position is skipped, so a car with no chip under
                    // it marks nothing.
                    MapChip mapChip = mapRace.GetMapChip(human.x_, human.y_, true);
                    if (mapChip != null)
                    {
                        // onMap_ is indexed row first, [y][x], matching the chip's GetYi and
                        // GetXi.
                        mapRace.onMap_[mapChip.GetYi()][mapChip.GetXi()] = true;
                    }
                }
            }
            // onMapTime_ acts as a per-cell heat value: it rises by 6 per step while the cell is
            // occupied, capped at 10, and falls by 2 per step while empty, floored at 0. From 0,
            // two occupied steps give 6 and then 10, and after the car leaves it takes five steps
            // to fall back to 0.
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
            // index is reused as the loop variable in many of the later loops, so its starting
            // value of -1 is overwritten before any read.
            int index = -1;
            // focusGoal_ is set during the move pass when the focused player reserves a goal.
            // After more than 80 steps, and only with two or more players, the camera moves to the
            // next player in cyclic order. With 2 players and focusIndex_ 1, the next is (1+1)%2 =
            // 0. If that player has finished or is destroyed, focusIndex_ stays put and the check
            // repeats on every later step.
            if (focusGoal_)
            {
                if ((++focusGoalWait_ > 80) && (players_.Length >= 2))
                {
                    Human nextPlayer = players_[(focusIndex_ + 1) % players_.Length];
                    if (!nextPlayer.goal_ && !nextPlayer.destroy_)
                    {
                        focusIndex_ = (focusIndex_ + 1) % players_.Length;
                        // The cursor jumps to the camera position of the newly focused player.
                        int[] cameraPos = GetCameraPos();
                        SetCursor(cameraPos[0], cameraPos[1]);
                    }
                }
            }
            // speedRevision stays at 1 and is passed unchanged to Control, CollisionCar,
            // CollisionWall and Move.
            float speedRevision = 1f;

            // This loop runs exactly once, so its body is a single pass of the per-car phases.
            for (int i = 0; i < 1; i++)
            {
                errLine_ = 134;
                //順位を整える
                for (index = apdat_.allHumans_.Size() - 1; index >= 0; index--)
                {
                    Human human = (Human)apdat_.allHumans_.ElementAt(index);

                    // rankCars_ is filled by last step's rank_, so each rank_ must be a valid
                    // index into rankCars_. Slots that no car writes keep whatever they held
                    // before.
                    rankCars_[human.rank_] = human;

                    // betweenRevision_ starts at 1 on every step before the pacing pass below
                    // multiplies or divides it.
                    human.betweenRevision_ = 1f;

                    // betweenDistance_ is drawn again when it is zero or less, and also whenever
                    // Util.Random(50) returns 0. The new value is 40 plus Util.Random(41).
                    if (human.betweenDistance_ <= 0 || Util.Random(50) == 0)
                    {
                        human.betweenDistance_ = 40 + Util.Random(41);
                    }
                }
                // rankedCount stops at the first empty slot or the first car with dataRank_ -1, so
                // cars after that point are left out of the chain built below.
                int rankedCount = 0;
                for (int k = 0; k < rankCars_.Length; k++)
                {
                    if (rankCars_[k] == null || rankCars_[k].dataRank_ == -1)
                    {
                        break;
                    }
                    rankedCount++;
                }
                // This builds a doubly linked chain in race order over the rankedCount cars before
                // the first empty or unranked slot. The leader has no front car and the last of
                // them has no back car.
                for (int l = 0; l < rankedCount; l++)
                {
                    rankCars_[l].frontCar_ = ((l != 0) ? rankCars_[l - 1] : null);
                    rankCars_[l].backCar_ = ((l != rankedCount - 1) ? rankCars_[l + 1] : null);
                }
                // Walks the ranks from last to first. It handles only cars whose team_ is not 0
                // and which have neither reached the goal nor been destroyed.
                for (int m = rankCars_.Length - 1; m >= 0; m--)
                {
                    Human human = rankCars_[m];
                    if (human != null && human.team_ != 0 && !human.goal_ && !human.destroy_)
                    {
                        // corneringLevel is the level this car will be given: 0 by default, or 4
                        // while startCornering_ is set. A follower can raise it below.
                        int corneringLevel = 0;
                        if (human.startCornering_)
                        {
                            corneringLevel = 4;
                        }
                        // Walks backwards through the chain to the first follower that is still
                        // racing and whose team_ is not 0. The break at the end of this block
                        // means only that one follower is ever compared.
                        for (Human backCar = human.backCar_; backCar != null; backCar = backCar.backCar_)
                        {
                            if (backCar.team_ != 0 && !backCar.goal_ && !backCar.destroy_)
                            {
                                // If the car ahead has a larger dataRank_ than the car behind it,
                                // the race order disagrees with dataRank_. The leader's
                                // betweenRevision_ is halved and the follower's is doubled, so
                                // from 1 they become 0.5 and 2. The follower's cornering is also
                                // raised to 4 if it is lower.
                                if (human.dataRank_ > backCar.dataRank_)
                                {
                                    human.betweenRevision_ /= 2f;
                                    backCar.betweenRevision_ *= 2f;
                                    if (backCar.corneringRevision_ < 4)
                                    {
                                        backCar.ChangeCorneringRevision(4);
                                    }
                                }
                                else
                                {
                                    // Here the car ahead eases its pace toward a factor that
                                    // depends on its dataRank_, scaled by the gap. At half of
                                    // betweenDistance_ the factor is rankFactor. As the gap shrinks
                                    // toward zero the factor moves toward 1. Cornering is raised
                                    // only while the follower is within betweenDistance_.
                                    float distDifference = backCar.GetDistDifference(human);
                                    float rankFactor = Graph.Easing(3f, 3f, (float)(apdat_.mapRace_.entry_.entries_ + 1), human.dataRank_, 0f);
                                    float paceFactor = Graph.Easing(rankFactor, 1f, (float)(backCar.betweenDistance_ / 2), distDifference - (float)(backCar.betweenDistance_ / 2), 0f);
                                    human.betweenRevision_ *= paceFactor;
                                    if (distDifference < (float)backCar.betweenDistance_)
                                    {
                                        // The follower's corneringRevision_ sets the level it asks
                                        // for. Level 4 asks for 1, and any other level asks for
                                        // one more, capped at 3, so 2 asks for 3 and 3 asks for 3.
                                        // corneringLevel keeps the higher of that request and its
                                        // start value.
                                        int demandedLevel = backCar.corneringRevision_;
                                        if (demandedLevel == 4)
                                        {
                                            demandedLevel = 1;
                                        }
                                        else
                                        {
                                            demandedLevel = AppData.ClampMax(demandedLevel + 1, 3);
                                        }
                                        if (corneringLevel < demandedLevel)
                                        {
                                            corneringLevel = demandedLevel;
                                        }
                                    }
                                }
                                break;
                            }
                        }
                        // Every eligible car gets a cornering level on every step, even with no
                        // eligible follower, in which case it gets 0 or 4.
                        human.ChangeCorneringRevision(corneringLevel);
                    }
                }
                // Per-car bookkeeping that has to happen before Control changes speeds and
                // positions.
                for (index = apdat_.allHumans_.Size() - 1; index >= 0; index--)
                {
                    Human human = (Human)apdat_.allHumans_.ElementAt(index);

                    // A lit brake lamp goes out once brakeLampFrame_ reaches 5.
                    if (human.brakeLamp_)
                    {
                        if (++human.brakeLampFrame_ >= 5)
                        {
                            human.brakeLamp_ = false;
                        }
                    }
                    // oldRapid_ takes a copy of the speed from before Control, the collisions and
                    // Move, so the brake lamp and KERS passes can spot slowing.
                    human.oldRapid_ = human.rapid_;

                    // isWind_ and checkBrake_ are cleared at the start of each step.
                    human.isWind_ = false;
                    human.checkBrake_ = false;

                    // rankDiffRevision is the target value, and rankDiffRevision_ is moved toward
                    // it step by step below.
                    float rankDiffRevision = human.GetRankDiffRevision();

                    // A stored value of 0.1 or less is treated as unset and jumps straight to the
                    // target.
                    if (human.rankDiffRevision_ <= 0.1f)
                    {
                        human.rankDiffRevision_ = rankDiffRevision;
                    }
                    else if (rankDiffRevision != human.rankDiffRevision_)
                    {
                        // rankDifRevChange_ counts the steps in a row on which the stored value
                        // differs from the target, and it goes back to 0 as soon as they are
                        // equal.
                        human.rankDifRevChange_++;
                        if (rankDiffRevision < human.rankDiffRevision_)
                        {//戻る時
                            // A lower target is approached by one fifth of the gap per step: from
                            // 1.5 toward 1.0 the stored value becomes 1.4.
                            human.rankDiffRevision_ += (rankDiffRevision - human.rankDiffRevision_) / 5f;
                        }
                        else if (rankDiffRevision > human.rankDiffRevision_)
                        {//離れる時
                            // A higher target is ignored for the first 40 differing steps. After
                            // that, the gap is divided by a value that Graph.Easing builds from
                            // 20, 40 and 60 and the count beyond 40. With a divisor of 20, going
                            // from 1.0 toward 2.0 gives 1.05.
                            if (human.rankDifRevChange_ > 40)
                            {
                                float divisor = Graph.Easing(20f, 40f, 60f, human.rankDifRevChange_ - 40, 0f);
                                human.rankDiffRevision_ += (rankDiffRevision - human.rankDiffRevision_) / divisor;
                            }
                        }
                    }
                    else
                    {
                        human.rankDifRevChange_ = 0;
                    }

                    // oldPaintX_ and oldPaintY_ keep the position from before this step's
                    // movement.
                    human.oldPaintX_ = human.x_;

                    human.oldPaintY_ = human.y_;
                }
                // Destroyed cars are not controlled. An ArithmeticException from one car is
                // caught, so the loop goes on to the next car. The collision and move passes below
                // use the same pattern.
                for (index = apdat_.allHumans_.Size() - 1; index >= 0; index--)
                {
                    Human controlHuman = (Human)apdat_.allHumans_.ElementAt(index);
                    if (!controlHuman.destroy_)
                    {
                        try
                        {
                            controlHuman.Control(-1, speedRevision);
                        }
                        catch (ArithmeticException)
                        {
                        }
                    }
                }
                for (index = apdat_.allHumans_.Size() - 1; index >= 0; index--)
                {
                    Human human = (Human)apdat_.allHumans_.ElementAt(index);
                    // The brake lamp lights only when speed fell by more than 0.01 and both the
                    // old and new speeds are below GetMaxRapid. With a max of 10, a drop from 9 to
                    // 8.5 lights it, but a drop from 11 to 10.5 does not.
                    float maxRapid = human.GetMaxRapid();
                    if (human.rapid_ < human.oldRapid_ - 0.01f && human.rapid_ < maxRapid && human.oldRapid_ < maxRapid)
                    {
                        human.SetBrakeLamp();
                    }
                }
                //KERS
                for (index = apdat_.allHumans_.Size() - 1; index >= 0; index--)
                {
                    Human human = (Human)apdat_.allHumans_.ElementAt(index);
                    float maxRapid = human.GetMaxRapid();
                    // KERS runs for cars whose team_ is not 0, and for all cars when
                    // apdat_.Check(1048576) is true. chargeKers_ is reset to 0 first, so it shows
                    // only this step's charge.
                    if (human.team_ != 0 || apdat_.Check(1048576))
                    {
                        human.chargeKers_ = 0f;
                        if (human.rapid_ < human.oldRapid_)
                        {
                            if (human.userBrake_ || (human.rapid_ < maxRapid && human.oldRapid_ < maxRapid))
                            {
                                // The charge grows with both the speed lost and the old speed. A
                                // drop from 8 to 6 gives 2*8/10 = 1.6, or 3.2 with userBrake_.
                                // With userBrake_ set, the charge is taken even above max speed.
                                float charge = (human.oldRapid_ - human.rapid_) * human.oldRapid_ / 10f;
                                if (human.userBrake_)
                                {
                                    charge *= 2f;
                                }
                                human.chargeKers_ = charge;
                                human.AddKers(charge);
                            }
                        }
                    }
                }
                //車同士の衝突判定
                for (index = apdat_.allHumans_.Size() - 1; index >= 0; index--)
                {
                    Human human = (Human)apdat_.allHumans_.ElementAt(index);

                    if (!human.destroy_)
                    {
                        try
                        {
                            // Car contact is resolved for every car before any repulsion, and
                            // walls are handled after both. Each pass therefore sees the previous
                            // pass's results for all cars before Move applies the motion.
                            human.CollisionCar(speedRevision);
                        }
                        catch (ArithmeticException)
                        {
                        }
                    }
                }
                //車同士の反発
                for (index = apdat_.allHumans_.Size() - 1; index >= 0; index--)
                {
                    Human human = (Human)apdat_.allHumans_.ElementAt(index);
                    if (!human.destroy_)
                    {
                        try
                        {
                            human.Rejected();
                        }
                        catch (ArithmeticException)
                        {
                        }
                    }
                }
                //壁&格子衝突判定
                for (index = apdat_.allHumans_.Size() - 1; index >= 0; index--)
                {
                    Human human = (Human)apdat_.allHumans_.ElementAt(index);
                    if (!human.destroy_)
                    {
                        try
                        {
                            human.CollisionWall(speedRevision);
                        }
                        catch (ArithmeticException)
                        {
                        }
                    }
                }
                //移動
                for (index = apdat_.allHumans_.Size() - 1; index >= 0; index--)
                {
                    Human human = (Human)apdat_.allHumans_.ElementAt(index);

                    if (!human.destroy_)
                    {
                        // Taken before Move so that a goal reservation made during this very Move
                        // can be told apart from one made earlier.
                        bool wasGoalReserved = human.goalReserve_;
                        try
                        {
                            human.Move(speedRevision);
                            // startFrames_ goes up only when Move finishes without an exception.
                            human.startFrames_++;
                        }
                        catch (ArithmeticException e)
                        {
                        }
                        if (human.goalReserve_ && !wasGoalReserved)
                        {
                            // Each new goal reservation adds a one-element int array holding 0 to
                            // controlTower_.
                            controlTower_.AddElement(new int[1]);
                            // If the car that just reserved a goal is the focused player, the goal
                            // wait used by the focus switch above begins.
                            if (human == players_[focusIndex_])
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
            java.util.Vector retired = null;
            // Update returning false marks a car for removal. Removal is collected and done after
            // the loop, so allHumans_ is not modified while it is being iterated. Check positions
            // for players are cleared whenever the car is finished, destroyed or the state is not
            // STATE_RACE.
            for (int j = apdat_.allHumans_.Size() - 1; j >= 0; j--)
            {
                Human human = (Human)apdat_.allHumans_.ElementAt(j);
                try
                {
                    // The car that fails Update is queued in retired and is not given
                    // RecordPosition or check positions.
                    if (!human.Update(-1))
                    {
                        if (retired == null)
                        {
                            retired = new java.util.Vector();
                        }
                        retired.AddElement(human);
                    }
                    else
                    {
                        // Only cars that survive Update record their position.
                        human.RecordPosition();
                        if (human.team_ == 0)
                        {
                            human.AddCheckPosition();
                            if (human.goal_ || human.destroy_ || state_ != STATE_RACE)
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
            if (retired != null)
            {
                for (int l = 0; l < retired.Size(); l++)
                {
                    try
                    {
                        // Each removal is guarded on its own, so a failure for one retired car
                        // does not stop the removal of the others.
                        apdat_.RemoveHuman((Human)retired.ElementAt(l));
                    }
                    catch (Exception ex2)
                    {
                    }
                }
            }
            // One-off hint. While save_.ints[121] is 0, the first step on which the focus car is
            // racing with GetAeroLevel() above 0 shows a SetFukidashi message. It then sets the
            // slot to 1 so this branch is skipped while the slot stays 1, and starts the
            // dforceEvent_ counter.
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
            // dforceEvent_ goes up by one on every step while it is non-zero. It fires
            // ExecEvent(443) with the focus driver's name when it reaches 30, and it stops when 39
            // plus one wraps to 0 under % 40.
            if (dforceEvent_ > 0)
            {
                dforceEvent_ = (dforceEvent_ + 1) % 40;
                if (dforceEvent_ == 30)
                {
                    apdat_.ExecEvent(443, GetFocusCar().driver_.name_, null);
                }
            }
            // Each cow ages by one step and is removed at 120 steps. The loop runs backwards so
            // that RemoveAt does not skip the entry that shifts into the freed slot.
            for (int m = cows_.Count - 1; m >= 0; m--)
            {
                Cow cow = cows_[m];
                cow.frame_++;
                if (cow.frame_ >= 120)
                {
                    cows_.RemoveAt(m);
                }
            }
            // Bullets are also walked backwards, because a bullet that hits something is removed
            // at the end of its own iteration.
            for (int n = bulltes_.Count - 1; n >= 0; n--)
            {
                Bullet bullet = bulltes_[n];
                // dir_ is mapped to a whole-degree angle in 45° steps. The x component is doubled
                // before normalising, so the unit vector (dirX, dirY) follows the stretched
                // on-screen direction rather than the raw angle.
                int angle = bullet.dir_ * 45 + 45;
                float dirX = FastMath.Sin(angle) * 2f;
                float dirY = -FastMath.Cos(angle) / 1f;
                float dirLength = FastMath.Sqrt(dirX * dirX + dirY * dirY);
                dirX /= dirLength;
                dirY /= dirLength;
                // The step is speed_ along the unit direction, so stepLength comes out at about
                // speed_.
                float stepX = dirX * bullet.speed_;
                float stepY = dirY * bullet.speed_;
                float stepLength = FastMath.Sqrt(stepX * stepX + stepY * stepY);
                // Probe points are about 5 units apart along the step, with at least one. A speed
                // of 23 gives 4 probes.
                int probes = AppData.ClampMin((int)(stepLength / 5f), 1);
                bool hit = false;
                float hitX = 0f;
                float hitY = 0f;
                // Positions are carried into 3D vectors as X = x_ and Z = y_, with Y fixed at 0.
                Vector3D segmentStart = new Vector3D(bullet.x_, 0f, bullet.y_);
                Vector3D segmentEnd = new Vector3D(bullet.x_ + stepX, 0f, bullet.y_ + stepY);
                // On a bullet's first step the segment start is pulled back 25 units along its
                // direction. This lets the first test also cover the stretch just behind the spawn
                // point.
                if (bullet.frame_ == 0)
                {
                    segmentStart.Set(segmentStart.GetX() - dirX * 25f, 0f, segmentStart.GetZ() - dirY * 25f);
                }
                Human hitCar = null;
                float nearestDistSq = float.MaxValue;
                int j;
                for (j = 0; j < apdat_.allHumans_.Size(); j++)
                {
                    Human target = (Human)apdat_.allHumans_.ElementAt(j);
                    // A bullet can hit only racers that have a car, belong to a different team_,
                    // and are not already in a blow state (blow_ 0 or less).
                    if (target.type_ == Human.TYPE_RACER && target.car_ != null && bullet.team_ != target.team_ && target.blow_ <= 0)
                    {
                        float hitRadius = 13f;
                        Vector3D carPos = new Vector3D(target.x_, 0f, target.y_);
                        // The bullet's height must lie between the target's h_ and h_ + 18,
                        // inclusive at both ends.
                        if (target.h_ <= bullet.h_ && bullet.h_ <= target.h_ + 18f)
                        {
                            Vector3D crossVector = new Vector3D();
                            // The segment is tested against a circle of radius 13 around each car.
                            // A crossing counts by its distance from the segment start, and if
                            // there is no crossing, an end point inside the circle counts by the
                            // car centre's distance. The nearest car wins.
                            if (BririlinMath.CheckHitLineCircle(segmentStart, segmentEnd - segmentStart, carPos, hitRadius, crossVector))
                            {
                                float dx = crossVector.GetX() - segmentStart.GetX();
                                float dz = crossVector.GetZ() - segmentStart.GetZ();
                                float distSq = dx * dx + dz * dz;
                                if (nearestDistSq > distSq)
                                {
                                    nearestDistSq = distSq;
                                    hitCar = target;
                                }
                            }
                            else if (BririlinMath.CheckHitPointCircle(carPos, segmentEnd, hitRadius) || BririlinMath.CheckHitPointCircle(carPos, segmentStart, hitRadius))
                            {
                                float dx = target.x_ - segmentStart.GetX();
                                float dz = target.y_ - segmentStart.GetZ();
                                float distSq = dx * dx + dz * dz;
                                if (nearestDistSq > distSq)
                                {
                                    nearestDistSq = distSq;
                                    hitCar = target;
                                }
                            }
                        }
                    }
                }
                if (hitCar != null)
                {
                    // The car that is hit gets an explosion effect and sound 75, and is put into a
                    // spinning blow state with scale 40 and time 20. Its speed is cut to a tenth,
                    // so 12 becomes 1.2.
                    apdat_.AddEffectBomb(hitCar.x_, hitCar.y_, bullet.h_);
                    apdat_.PlaySe(75);
                    hitX = hitCar.x_;
                    hitY = hitCar.y_;
                    hitCar.blow_ = 1;
                    hitCar.blowScale_ = 40;
                    hitCar.blowTime_ = 20;
                    hitCar.blowSpin_ = true;
                    hitCar.rapid_ *= 0.1f;
                    hit = true;
                }
                if (!hit)
                {
                    // A bullet that missed every car explodes at its segment end if that point
                    // lies outside the map's cell grid, or once frame_ reaches 100. No bullet
                    // therefore lives past its hundredth step.
                    int[] cellLocation = apdat_.mapRace_.GetCellLocation((int)segmentEnd.GetX(), (int)segmentEnd.GetZ());
                    if (cellLocation[0] < 0 || cellLocation[1] < 0 || cellLocation[0] >= apdat_.mapRace_.GetWidthNum() || cellLocation[1] >= apdat_.mapRace_.GetHeightNum() || bullet.frame_ >= 100)
                    {
                        hit = true;
                        hitX = segmentEnd.GetX();
                        hitY = segmentEnd.GetZ();
                        apdat_.AddEffectBomb(segmentEnd.GetX(), segmentEnd.GetZ(), bullet.h_);
                        apdat_.PlaySe(75);
                    }
                }
                if (!hit)
                {
                    // Neighbouring probes can land on the same chip, so each chip is tested at
                    // most once per bullet step.
                    System.Collections.Generic.List<MapChip> testedChips = new System.Collections.Generic.List<MapChip>();
                    for (j = 0; j < probes; j++)
                    {
                        float probeX = bullet.x_ + Graph.Easing(0f, stepX, (float)probes, (float)(j + 1), 0f);
                        float probeY = bullet.y_ + Graph.Easing(0f, stepY, (float)probes, (float)(j + 1), 0f);
                        MapChip chip = apdat_.mapRace_.GetMapChip(probeX, probeY, true);
                        if (chip != null)
                        {
                            // A collisionType of -1 is skipped. Any other type starts out as a
                            // hit, so types with no branch below explode as soon as a probe enters
                            // the chip.
                            int collisionType = chip.GetModel().collisionType_;
                            if (collisionType != -1 && !testedChips.Contains(chip))
                            {
                                testedChips.Add(chip);
                                Vector3D hitPoint = new Vector3D(probeX, 0f, probeY);
                                int frame = chip.GetFrame();
                                hit = true;
                                float drawX = chip.GetDrawX();
                                float drawY = chip.GetDrawY();
                                // Type 1 is a circle of radius 8 at offset (30, 15) from the
                                // chip's draw position.
                                if (collisionType == 1)
                                {
                                    hit = BririlinMath.CheckHitLineCircle(segmentStart, segmentEnd - segmentStart, new Vector3D(drawX + 30f, 0f, drawY + 15f), 8f, hitPoint);
                                }
                                else if (collisionType == 2)
                                {
                                    // Type 2 picks one wall segment by chip frame, in chip
                                    // offsets. Frame 0 runs from (0,15) to (30,30), frame 1 from
                                    // (30,30) to (60,15), frame 4 from (30,0) to (60,15) and frame
                                    // 5 from (0,15) to (30,0). Frames 3 and 7 run straight across
                                    // at y 15. Any other frame gives no hit.
                                    hit = false;
                                    float[] crossResult = new float[2];
                                    if (frame == 0)
                                    {
                                        hit = BririlinMath.CheckHitLine(drawX, drawY + 15f, drawX + 30f, drawY + 30f, segmentStart.GetX(), segmentStart.GetZ(), segmentEnd.GetX(), segmentEnd.GetZ(), crossResult);
                                    }
                                    if (frame == 1)
                                    {
                                        hit = BririlinMath.CheckHitLine(drawX + 30f, drawY + 30f, drawX + 60f, drawY + 15f, segmentStart.GetX(), segmentStart.GetZ(), segmentEnd.GetX(), segmentEnd.GetZ(), crossResult);
                                    }
                                    if (frame == 3)
                                    {
                                        hit = BririlinMath.CheckHitLine(drawX, drawY + 15f, drawX + 60f, drawY + 15f, segmentStart.GetX(), segmentStart.GetZ(), segmentEnd.GetX(), segmentEnd.GetZ(), crossResult);
                                    }
                                    if (frame == 4)
                                    {
                                        hit = BririlinMath.CheckHitLine(drawX + 30f, drawY, drawX + 60f, drawY + 15f, segmentStart.GetX(), segmentStart.GetZ(), segmentEnd.GetX(), segmentEnd.GetZ(), crossResult);
                                    }
                                    if (frame == 5)
                                    {
                                        hit = BririlinMath.CheckHitLine(drawX, drawY + 15f, drawX + 30f, drawY, segmentStart.GetX(), segmentStart.GetZ(), segmentEnd.GetX(), segmentEnd.GetZ(), crossResult);
                                    }
                                    if (frame == 7)
                                    {
                                        hit = BririlinMath.CheckHitLine(drawX, drawY + 15f, drawX + 60f, drawY + 15f, segmentStart.GetX(), segmentStart.GetZ(), segmentEnd.GetX(), segmentEnd.GetZ(), crossResult);
                                    }
                                    if (hit)
                                    {
                                        // On a line hit, the impact point is moved to the crossing
                                        // found by CheckHitLine instead of the probe position.
                                        hitPoint.Set(crossResult[0], 0f, crossResult[1]);
                                    }
                                }
                                else if (collisionType == 3)
                                {
                                    // Type 3 picks a segment by frame band: below 50, below 100
                                    // and below 150. A frame of 150 or more gives no hit.
                                    hit = false;
                                    float[] crossResult = new float[2];
                                    if (frame < 50)
                                    {
                                        hit = BririlinMath.CheckHitLine(drawX + 30f, drawY, drawX + 60f, drawY + 15f, segmentStart.GetX(), segmentStart.GetZ(), segmentEnd.GetX(), segmentEnd.GetZ(), crossResult);
                                    }
                                    else if (frame < 100)
                                    {
                                        hit = BririlinMath.CheckHitLine(drawX + 30f, drawY, drawX, drawY + 15f, segmentStart.GetX(), segmentStart.GetZ(), segmentEnd.GetX(), segmentEnd.GetZ(), crossResult);
                                    }
                                    else if (frame < 150)
                                    {
                                        hit = BririlinMath.CheckHitLine(drawX, drawY + 15f, drawX + 60f, drawY + 15f, segmentStart.GetX(), segmentStart.GetZ(), segmentEnd.GetX(), segmentEnd.GetZ(), crossResult);
                                    }
                                    if (hit)
                                    {
                                        hitPoint.Set(crossResult[0], 0f, crossResult[1]);
                                    }
                                }
                                else if (collisionType == 4)
                                {
                                    // Type 4 uses the same frame bands as type 3. Its two diagonal
                                    // segments are set in from the chip edges, from (15,7) to
                                    // (45,22) and mirrored.
                                    hit = false;
                                    float[] crossResult = new float[2];
                                    if (frame < 50)
                                    {
                                        hit = BririlinMath.CheckHitLine(drawX + 15f, drawY + 7f, drawX + 45f, drawY + 22f, segmentStart.GetX(), segmentStart.GetZ(), segmentEnd.GetX(), segmentEnd.GetZ(), crossResult);
                                    }
                                    else if (frame < 100)
                                    {
                                        hit = BririlinMath.CheckHitLine(drawX + 45f, drawY + 7f, drawX + 15f, drawY + 22f, segmentStart.GetX(), segmentStart.GetZ(), segmentEnd.GetX(), segmentEnd.GetZ(), crossResult);
                                    }
                                    else if (frame < 150)
                                    {
                                        hit = BririlinMath.CheckHitLine(drawX, drawY + 15f, drawX + 60f, drawY + 15f, segmentStart.GetX(), segmentStart.GetZ(), segmentEnd.GetX(), segmentEnd.GetZ(), crossResult);
                                    }
                                    if (hit)
                                    {
                                        hitPoint.Set(crossResult[0], 0f, crossResult[1]);
                                    }
                                }
                                if (hit)
                                {
                                    // A chip for which Check(256) is true is destroyed by the
                                    // bullet as well as stopping it.
                                    if (chip.Check(256))
                                    {
                                        apdat_.mapRace_.Destruct(chip, true, true, false);
                                    }
                                    apdat_.AddEffectBomb(hitPoint.GetX(), hitPoint.GetZ(), bullet.h_);
                                    apdat_.PlaySe(75);
                                    hitX = hitPoint.GetX();
                                    hitY = hitPoint.GetZ();
                                    // Probing stops at the first chip that is hit, so a bullet
                                    // destroys at most one chip per step.
                                    break;
                                }
                            }
                        }
                    }
                }
                if (hit)
                {
                    // On any hit, the bullet is moved to the projection of the hit point onto its
                    // line of travel. With direction (1,0) from (0,0) and a hit at (10,3), along
                    // is 10 and the bullet ends up at (10,0).
                    float along = BririlinMath.DotProduct(dirX, dirY, hitX - bullet.x_, hitY - bullet.y_);
                    bullet.x_ = bullet.x_ + dirX * along;
                    bullet.y_ = bullet.y_ + dirY * along;
                }
                else
                {
                    bullet.x_ = bullet.x_ + stepX;
                    bullet.y_ = bullet.y_ + stepY;
                }
                // The trail tail sits 30 units behind the bullet. Smoke puffs are laid every 6
                // units from the previous tail to the new one, so a 20-unit gap gives puffs at
                // offsets 0, 6, 12 and 18.
                float tailX = bullet.x_ - dirX * 30f;
                float tailY = bullet.y_ - dirY * 30f;
                float height = bullet.h_;
                float trailDirX = tailX - bullet.locusX_;
                float trailDirY = tailY - bullet.locusY_;
                float trailLength = FastMath.Sqrt(trailDirX * trailDirX + trailDirY * trailDirY);
                trailDirX /= trailLength;
                trailDirY /= trailLength;
                for (int offset = 0; offset < trailLength; offset += 6)
                {
                    apdat_.AddEffectLocusSmoke(bullet.locusX_ + trailDirX * offset, bullet.locusY_ + trailDirY * offset, bullet.locusH_, 0f, 0f);
                }
                // The new tail and height become the starting point of the next step's trail.
                bullet.locusX_ = tailX;
                bullet.locusY_ = tailY;
                bullet.locusH_ = height;
                bullet.frame_++;
                if (hit)
                {
                    // A bullet that hit something is removed only after its final trail and frame
                    // count are done.
                    bulltes_.RemoveAt(n);
                }
            }
            // A restart is needed if any team_ 0 car has irregularCount_ of 40 or more, or if any
            // car reports CheckIrregularPosition.
            bool needRestart = false;
            for (index = apdat_.allHumans_.Size() - 1; index >= 0; index--)
            {
                Human human = (Human)apdat_.allHumans_.ElementAt(index);
                if ((human.team_ == 0 && human.irregularCount_ >= 40) || human.CheckIrregularPosition())
                {
                    needRestart = true;
                }
            }
            // Restart banner modes. NONE or OUT goes to IN while a restart is needed, and IN or
            // RUN goes back to OUT as soon as it is not. IN slides the banner to the centre, then
            // RUN waits, and OUT slides it off the right edge before returning to NONE.
            if (needRestart)
            {
                if (restartMode_ == RESTARTMODE_NONE || restartMode_ == RESTARTMODE_OUT)
                {
                    SetRestartMode(RESTARTMODE_IN);
                }
            }
            else if (restartMode_ == RESTARTMODE_IN || restartMode_ == RESTARTMODE_RUN)
            {
                SetRestartMode(RESTARTMODE_OUT);
            }
            if (restartMode_ == RESTARTMODE_IN)
            {
                float centerX = view_.GetGameWidth() / 2;
                if (centerX < restartX_)
                {
                    // The banner moves left by one fifth of its gap to the centre, limited to
                    // between 0.2 and 5 per step. A gap of 100 gives -20, which is clamped to -5.
                    restartX_ += AppData.Clamp((centerX - restartX_) / 5f, -5f, -0.2f);
                }
                else
                {
                    SetRestartMode(RESTARTMODE_RUN);
                }
            }
            else if (restartMode_ == RESTARTMODE_OUT)
            {
                // The exit speed comes from Graph.Easing over the first 10 values of
                // restartFrame_. The banner is done once it is 30 units past the game width.
                restartX_ += Graph.Easing(0f, 10f, 10f, restartFrame_, 0f);
                if (restartX_ > view_.GetGameWidth() + 30)
                {
                    SetRestartMode(RESTARTMODE_NONE);
                }
            }
            else if (restartMode_ == RESTARTMODE_RUN && restartFrame_ > 40)
            {
                // After more than 40 steps in RUN, the race is restored, marked as a retry, set up
                // again and autosaved. The return skips everything below for this step.
                restore();
                isRetry_ = true;
                Init();
                apdat_.AutoSave();
                restartMode_ = RESTARTMODE_NONE;
                return;
            }
            // restartFrame_ counts steps only while a restart mode is active.
            if (restartMode_ != RESTARTMODE_NONE)
            {
                restartFrame_++;
            }
            // The audience updates on every step, but it is pointed at team_ 0 cars only during
            // the race or result states, with a flag for whether the car is the focus car.
            audienceMan_.Update();
            if (state_ == STATE_RACE || state_ == STATE_RESULT)
            {
                for (int i = 0; i < apdat_.allHumans_.Size(); i++)
                {
                    Human human = (Human)apdat_.allHumans_.ElementAt(i);
                    if (human.team_ == 0 && !human.destroy_ && !human.goal_)
                    {
                        audienceMan_.Attention(human, GetFocusCar() == human);
                    }
                }
            }
            // Ranking runs in every state except the result state. Each row of calcRankBuf_ holds
            // the index into humans_[1], then goalTime_, then movingTotalPosition_ clamped into
            // the long range. calcRankBuf_ must be no longer than humans_[1].
            if (state_ != STATE_RESULT)
            {
                for (int i = 0; i < calcRankBuf_.Length; i++)
                {
                    Human human = (Human)apdat_.humans_[1].ElementAt(i);
                    calcRankBuf_[i][0] = i;
                    calcRankBuf_[i][1] = human.goalTime_;
                    calcRankBuf_[i][2] = (long)AppData.ClampMax(human.movingTotalPosition_, 9.223372E+18f);
                }
                // Bubble sort into race order. Finished cars (goalTime_ not -1) go ahead of
                // unfinished ones, finished cars are ordered by the smaller goalTime_, and
                // unfinished cars by the larger distance. Ties do not swap. Unfinished A at 500,
                // finished B and unfinished C at 900 sort to B, C, A.
                for (int i = 0; i < calcRankBuf_.Length - 1; i++)
                {
                    for (int j = calcRankBuf_.Length - 1; j > i; j--)
                    {
                        long[] ahead = calcRankBuf_[j - 1];
                        long[] behind = calcRankBuf_[j];
                        bool swap = false;
                        if (ahead[1] == -1 && behind[1] == -1)
                        {
                            if (ahead[2] < behind[2])
                            {
                                swap = true;
                            }
                        }
                        else if (ahead[1] == -1 && behind[1] != -1)
                        {
                            swap = true;
                        }
                        else if (ahead[1] != -1 && behind[1] != -1 && ahead[1] > behind[1])
                        {
                            swap = true;
                        }
                        if (swap)
                        {
                            long[] temp = calcRankBuf_[j];
                            calcRankBuf_[j] = calcRankBuf_[j - 1];
                            calcRankBuf_[j - 1] = temp;
                        }
                    }
                }
                for (int rank = 0; rank < calcRankBuf_.Length; rank++)
                {
                    Human human = (Human)apdat_.humans_[1].ElementAt((int)calcRankBuf_[rank][0]);
                    // A player who moved up from rank_ to rank earns one overtake award per car
                    // passed. Each award names that car's index in racers_, or -1 if the car is
                    // not there.
                    if (human.rank_ != -1 && human.rank_ > rank && human.team_ == 0)
                    {
                        // Every car now between the player's new rank and old rank, both counted,
                        // was passed. Moving from rank 4 to rank 2 checks ranks 3 and 4 and gives
                        // two awards.
                        for (int passedRank = rank + 1; passedRank <= human.rank_; passedRank++)
                        {
                            Human passed = (Human)apdat_.humans_[1].ElementAt((int)calcRankBuf_[passedRank][0]);
                            index = -1;
                            // The loop does not stop at a match, so if the same car appears twice
                            // in racers_, the last index found is the one kept.
                            for (int j = 0; j < apdat_.mapRace_.racers_.Count; j++)
                            {
                                if (apdat_.mapRace_.racers_[j] == passed)
                                {
                                    index = j;
                                }
                            }
                            human.AddAcquireExpValue(Human.AcquireExpType.Overtake, new int[]
						{
							index
						});
                        }
                    }
                }
                for (int rank = 0; rank < calcRankBuf_.Length; rank++)
                {
                    Human human = (Human)apdat_.humans_[1].ElementAt((int)calcRankBuf_[rank][0]);
                    // A change of rank shows that car's rank for 30 steps, except while the
                    // whole-field display timer showAllRankWait_ is running.
                    if (human.rank_ != -1 && human.rank_ != rank)
                    {
                        if (showAllRankWait_ == 0)
                        {
                            human.showRankWait_ = 30;
                        }
                        // Skill boosts trigger only when no nitro, aura or adrenergic boost is
                        // active.
                        if (!human.CheckNitro() && !human.CheckAura() && !human.CheckAdrenerigicBoost())
                        {
                            // Losing places (old rank_ smaller than the new rank) can start
                            // escapeBoost_, and gaining places can start adrenergicBoost_. Each
                            // needs its wait and its boost to be zero or less, and it fires when
                            // Util.Random(100) is below the skill value read from skillData_ 129
                            // or 124.
                            if (human.rank_ < rank && human.escapeWait_ <= 0 && human.escapeBoost_ <= 0 && Util.Random(100) < human.GetSkillValue(apdat_.skillData_[129]))
                            {
                                human.escapeBoost_ = 1;
                                human.SetFukidashi(45, 20, 0, 129);
                            }
                            if (human.rank_ > rank && human.adrenergicWait_ <= 0 && human.adrenergicBoost_ <= 0 && Util.Random(100) < human.GetSkillValue(apdat_.skillData_[124]))
                            {
                                human.adrenergicBoost_ = 1;
                                human.SetFukidashi(45, 20, 0, 124);
                            }
                        }
                    }
                    // rank_ is written for every car only after all comparisons, so the checks
                    // above all compare last step's rank with this step's.
                    human.rank_ = rank;
                }
                for (int i = 0; i < apdat_.humans_[1].Size(); i++)
                {
                    Human player = (Human)apdat_.humans_[1].ElementAt(i);
                    if (player.team_ == 0)
                    {
                        // Experience ticker. On frame 1 it moves a fifth of acquireExpAdd_, at
                        // least 1, into acquireExp_ and acquireExpTotal_, and it loops back to 1
                        // after frame 4 while any amount is left, so it moves one chunk every 4
                        // steps. A pending 23 moves 4, then 3, 3, 2, 2 and then 1 at a time. Once
                        // nothing is left, the frame counts on and goes back to 0 after 40.
                        if (player.acquireExpFrame_ > 0)
                        {
                            if (player.acquireExpFrame_ == 1 && player.acquireExpAdd_ > 0)
                            {
                                int amount = AppData.ClampMin(player.acquireExpAdd_ / 5, 1);
                                player.acquireExpAdd_ -= amount;
                                player.acquireExp_ += amount;
                                player.acquireExpTotal_ += amount;
                            }
                            player.acquireExpFrame_++;
                            if (player.acquireExpFrame_ > 4 && player.acquireExpAdd_ > 0)
                            {
                                player.acquireExpFrame_ = 1;
                            }
                            if (player.acquireExpFrame_ > 40)
                            {
                                player.acquireExpFrame_ = 0;
                            }
                        }
                        if (state_ == STATE_RACE)
                        {
                            // During the race, a rival alongside is a car whose team_ is not 0,
                            // within 80 units, ranked ahead of the player, and within 5 of the
                            // player's speed. circleTime_ counts the steps in a row with such a
                            // rival and resets to 0 otherwise.
                            bool rivalAlongside = false;
                            int nearestDist = int.MaxValue; for (int j = 0; j < apdat_.humans_[1].Size(); j++)
                            {
                                Human rival = (Human)apdat_.humans_[1].ElementAt(j);
                                if (rival.team_ != 0)
                                {
                                    float dx = player.x_ - rival.x_;
                                    float dy = player.y_ - rival.y_;
                                    float dist = FastMath.Sqrt(dx * dx + dy * dy);
                                    if (dist < 80f && player.rank_ > rival.rank_ && Math.Abs(player.rapid_ - rival.rapid_) < 5f)
                                    {
                                        if (nearestDist > dist)
                                        {
                                            nearestDist = (int)dist;
                                        }
                                        rivalAlongside = true;
                                    }
                                }
                            }
                            if (rivalAlongside)
                            {
                                player.circleTime_ += 1;
                                // interval is derived with Graph.Easing from the nearest such
                                // rival's distance minus 20, and is checked together with
                                // circleTime_ past 10.
                                int interval = Graph.Easing(5, 20, 60, nearestDist - 20, 0);
                                if (player.circleTime_ > 10 && player.circleTime_ % interval == 0)
                                {
                                }
                            }
                            else
                            {
                                player.circleTime_ = 0;
                            }
                        }
                    }
                }
            }
            // Attention ticker. It works like the experience ticker, but it runs in every state
            // and loops after frame 3, so it moves one chunk every 3 steps.
            for (int i = 0; i < apdat_.humans_[1].Size(); i++)
            {
                Human player = (Human)apdat_.humans_[1].ElementAt(i);
                if (player.team_ == 0)
                {
                    if (player.attentionFrame_ > 0)
                    {
                        if (player.attentionFrame_ == 1 && player.attentionAdd_ > 0)
                        {
                            int amount = AppData.ClampMin(player.attentionAdd_ / 5, 1);
                            player.attentionAdd_ -= amount;
                            player.attention_ += amount;
                        }
                        player.attentionFrame_++;
                        if (player.attentionFrame_ > 3 && player.attentionAdd_ > 0)
                        {
                            player.attentionFrame_ = 1;
                        }
                        if (player.attentionFrame_ > 40)
                        {
                            player.attentionFrame_ = 0;
                        }
                    }
                }
            }
            // A goal reserved during Move becomes goal_ here, at the end of the step. Braking and
            // KERS use are cleared, the billboard is set to mode 2 from frame 0, and an active
            // nitro is switched off.
            for (index = apdat_.allHumans_.Size() - 1; index >= 0; index--)
            {
                Human human = (Human)apdat_.allHumans_.ElementAt(index);
                if (human.goalReserve_)
                {
                    human.goal_ = true;
                    human.goalReserve_ = false;
                    human.userBrake_ = false;
                    human.useKers_ = false;
                    if (electricBuillboard_ != null)
                    {
                        electricBuillboard_[ELBOARD_MODE] = 2;
                        electricBuillboard_[ELBOARD_FRAME] = 0;
                    }
                    if (human.nitroSwitch_)
                    {
                        human.NitroBoost(false);
                    }
                }
            }
            // When the whole-field rank timer runs out, every car in humans_[1] shows its rank for
            // 40 steps.
            if (showAllRankWait_ > 0)
            {
                showAllRankWait_--;
                if (showAllRankWait_ == 0)
                {
                    for (int i = 0; i < apdat_.humans_[1].Size(); i++)
                    {
                        Human human = (Human)apdat_.humans_[1].ElementAt(i);
                        human.showRankWait_ = 40;
                    }
                }
            }
            errLine_ = 136;
            // focus_ is dropped once its car is no longer in allHumans_, for example after being
            // removed as retired earlier in this step.
            if (focus_ != null && apdat_.allHumans_.IndexOf(focus_) == -1)
            {
                focus_ = null;
            }
            errLine_ = 22;
            // While tracking, the camera follows the focused player's camera position. After that
            // player's goal it is held at the stored goalCamX_ and goalCamY_.
            if (tracking_)
            {
                Human focusPlayer = players_[focusIndex_];
                if (!focusPlayer.goal_)
                {
                    int[] cameraPos = GetCameraPos();
                    SetCursor(cameraPos[0], cameraPos[1]);
                }
                else
                {
                    SetCursor((int)focusPlayer.goalCamX_, (int)focusPlayer.goalCamY_);
                }
            }
            if (state_ == STATE_RACE)
            {
                bool allDone = true;
                for (int i = 0; i < players_.Length; i++)
                {
                    // A player keeps the race going while they have not reached the goal and are
                    // either not destroyed or destroyed for fewer than 24 steps. When no player is
                    // still going, Goal(false) ends the race.
                    if (!players_[i].goal_ && (!players_[i].destroy_ || players_[i].destroyFrame_ < 24))
                    {
                        allDone = false;
                    }
                }
                if (allDone)
                {
                    Goal(false);
                }
                else
                {
                    // Counts players destroyed for at least 24 steps, and ends the race with
                    // Goal(false) if that count covers every player.
                    int outCount = 0;
                    for (int i = 0; i < players_.Length; i++)
                    {
                        if (players_[i].destroy_ && players_[i].destroyFrame_ >= 24)
                        {
                            outCount++;
                        }
                    }
                    if (outCount >= players_.Length)
                    {
                        Goal(false);
                    }
                }
            }
            if (electricBuillboard_ != null)
            {
                // Mode 0 checks every car on each step until one comes within 500 units of the
                // total race distance.
                if (electricBuillboard_[ELBOARD_MODE] == 0)
                {
                    for (int i = 0; i < apdat_.allHumans_.Size(); i++)
                    {
                        Human human = (Human)apdat_.allHumans_.ElementAt(i);
                        // The billboard switches to state 1 once any car is within 500 units of
                        // the total race distance. After a goal it shows state 2 for
                        // 15 frames and then returns to state 1.
                        float pastFinish = human.movingTotalPosition_ - apdat_.mapRace_.totalDistance_;
                        if (-500f <= pastFinish)
                        {
                            electricBuillboard_[ELBOARD_MODE] = 1;
                        }
                    }
                }
                else if (electricBuillboard_[ELBOARD_MODE] == 2)
                {
                    electricBuillboard_[ELBOARD_FRAME]++;
                    if (electricBuillboard_[ELBOARD_FRAME] >= 15)
                    {
                        electricBuillboard_[ELBOARD_MODE] = 1;
                        electricBuillboard_[ELBOARD_FRAME] = 0;
                    }
                }
            }
        }
    }
}
