/*
 * Replaces two scavenger AI routines with simpler versions whenever the Artificer option is on,
 * and defers to the game's own routines when it is off. After mods initialise,
 * ArtificerRelation_OnModInit hooks ScavengerAI.PlayerRelationship and
 * CommunicationModule.EvaluateCommunicationDemand. Each hook reads the shared option on every
 * call, so toggling it in the menu takes effect without re-hooking. The replacement relationship
 * depends only on the scavenger's like of the player. The replacement communication routine picks
 * a gesture for the player from outpost state or a pending trade.
 */
using UnityEngine;
using BepInEx;
using BepInEx.Logging;
using System.Security.Permissions;
using System.Security;
using static ScavengerAI;
using System;
using static System.Reflection.BindingFlags;
using System.Reflection;

namespace renlenor
{
    internal partial class ArtificerRelation
    {
        /// <summary>
        /// Shared with ReputationControl, which builds both objects around one options instance, so
        /// menu changes are read live here.
        /// </summary>
        private readonly ReputationControlOptions _options;
        private ManualLogSource _log;

        public ArtificerRelation(ManualLogSource log, ReputationControlOptions options)
        {
            this._options = options;
            this._log = log;
        }

        public void ArtificerRelation_OnModInit(On.RainWorld.orig_OnModsInit orig, RainWorld rainWorld)
        {
            orig.Invoke(rainWorld);

            On.ScavengerAI.PlayerRelationship += PlayerRelationshipHK;
            On.ScavengerAI.CommunicationModule.EvaluateCommunicationDemand += EvaluateCommunicationDemandHK;
        }

        public CreatureTemplate.Relationship PlayerRelationshipHK(On.ScavengerAI.orig_PlayerRelationship orig, ScavengerAI self, RelationshipTracker.DynamicRelationship dRelation)
        {
            if (_options.Artificer.Value)
            {
                // Returns without invoking orig, so neither the game's routine nor any hook that
                // orig would chain into runs for this call.
                return PlayerRelationship(self, dRelation);
            }
            else
            {
                return orig.Invoke(self, dRelation);
            }
        }

        /// <summary>
        /// The relationship follows only how much this scavenger likes the player, the same for
        /// every slugcat. The like goes through the hooks, so a constant reputation decides it.
        /// </summary>
        public CreatureTemplate.Relationship PlayerRelationship(ScavengerAI self, RelationshipTracker.DynamicRelationship dRelation)
        {
            float like = self.LikeOfPlayer(dRelation);
            // Example: a like of -0.4 gives Attacks with intensity 0.4, while a like of 0 or
            // above, such as 0.3, gives DoesntTrack with intensity 0.
            if (like < 0f)
            {
                return new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.Attacks, -like);
            }
            return new CreatureTemplate.Relationship(CreatureTemplate.Relationship.Type.DoesntTrack, 0f);
        }

        public void EvaluateCommunicationDemandHK(On.ScavengerAI.CommunicationModule.orig_EvaluateCommunicationDemand orig, ScavengerAI.CommunicationModule self, Tracker.CreatureRepresentation playerRepresentation)
        {
            if (_options.Artificer.Value)
            {
                EvaluateCommunicationDemand(self, playerRepresentation);
            }
            else
            {
                orig.Invoke(self, playerRepresentation);
            }  
        }

        public void EvaluateCommunicationDemand(ScavengerAI.CommunicationModule self, Tracker.CreatureRepresentation playerRepresentation)
        {
            // The target is cleared before any early return, so every exit that does not reach the
            // end leaves this module with no communication target.
            self.target = null;
            for (int i = 0; i < self.scavAI.tracker.CreaturesCount; i++)
            {
                // Defers to a stronger peer: if any realized scavenger in this tracker has higher
                // dominance and already targets this same player, this one stays silent.
                if (self.scavAI.tracker.GetRep(i).representedCreature.realizedCreature != null && self.scavAI.tracker.GetRep(i).representedCreature.personality.dominance > self.scavAI.creature.personality.dominance && self.scavAI.tracker.GetRep(i).representedCreature.creatureTemplate.type == CreatureTemplate.Type.Scavenger && (self.scavAI.tracker.GetRep(i).representedCreature.realizedCreature as Scavenger).AI.communicationModule.target != null && (self.scavAI.tracker.GetRep(i).representedCreature.realizedCreature as Scavenger).AI.communicationModule.target.representedCreature == playerRepresentation.representedCreature)
                {
                    return;
                }
            }
            Scavenger.ScavengerAnimation.ID animationID = null;
            if (self.scavAI.outpostModule.outpost != null)
            {
                // Only the first tracker belonging to this player is examined, because every
                // branch inside ends the loop.
                for (int j = 0; j < self.scavAI.outpostModule.outpost.playerTrackers.Count; j++)
                {
                    if (self.scavAI.outpostModule.outpost.playerTrackers[j].player == playerRepresentation.representedCreature)
                    {
                        if (self.scavAI.outpostModule.outpost.playerTrackers[j].AllowedToPass)
                        {
                            animationID = Scavenger.ScavengerAnimation.ID.PlayerMayPass;
                            break;
                        }
                        // The kill-order test flips with MMF: with MMF on, a kill order yields
                        // BackOff; with MMF off, the absence of one does. A tracker that also
                        // fails the trade check leaves the animation null.
                        if (ModManager.MMF && self.scavAI.outpostModule.outpost.playerTrackers[j].killOrder || !ModManager.MMF && !self.scavAI.outpostModule.outpost.playerTrackers[j].killOrder)
                        {
                            animationID = Scavenger.ScavengerAnimation.ID.BackOff;
                            break;
                        }
                        // Trade is offered only when the tracked state's most valuable item
                        // exceeds 9.
                        if (playerRepresentation.dynamicRelationship != null && (playerRepresentation.dynamicRelationship.state as ScavengerAI.ScavengerTrackState).mostValuableItem > 9)
                        {
                            animationID = Scavenger.ScavengerAnimation.ID.WantToTrade;
                            break;
                        }
                        break;
                    }
                }
            }
            else if (playerRepresentation == self.scavAI.wantToTradeWith)
            {
                // Outside an outpost, a gesture is made only toward the creature this scavenger
                // already wants to trade with.
                animationID = Scavenger.ScavengerAnimation.ID.WantToTrade;
            }
            if (animationID == null)
            {
                return;
            }
            // A gesture already in the history for the same player ID and animation is not
            // repeated.
            for (int k = 0; k < self.communicationHistory.Count; k++)
            {
                if (self.communicationHistory[k].playerID == playerRepresentation.representedCreature.ID && self.communicationHistory[k].animationID == animationID)
                {
                    return;
                }
            }
            self.target = playerRepresentation;
            self.nextAnim = animationID;
        }
    }
}
