/*
 * Plugin entry point that lets settings pin, block or seed the player's standing with creature
 * communities. The constructor builds the options object and an ArtificerRelation sharing it and
 * the logger, then attaches both to RainWorld.OnModsInit. Once mods are initialised, the options
 * menu is registered and six hooks are attached. One replaces hostile scavenger relationships, two
 * drop reputation changes, two override reputation reads, and one overwrites starting scavenger
 * opinions per slugcat. Communities and slugcats are matched by position in the options' name
 * lists, which line up with the options' arrays.
 */
using BepInEx;
using BepInEx.Logging;
using System.Security.Permissions;
using System.Security;
using System;
using On;
using UnityEngine;
using static ScavengerAI;
using MoreSlugcats;
using IL;

namespace renlenor
{
    [BepInPlugin("renlenor.reputationcontrol", "Reputation Control", "1.1.1")]
    public class ReputationControl : BaseUnityPlugin
    {
        private readonly ReputationControlOptions _options;
        private readonly ArtificerRelation _Artificer;

        public ReputationControl()
        {
            _options = new ReputationControlOptions(Logger);
            _Artificer = new ArtificerRelation(Logger, _options);

            // Each of the two handlers invokes orig before adding its own hooks.
            On.RainWorld.OnModsInit += ReputationControl_OnModsInit;
            On.RainWorld.OnModsInit += _Artificer.ArtificerRelation_OnModInit;
        }

        private void ReputationControl_OnModsInit(On.RainWorld.orig_OnModsInit orig, RainWorld rainWorld)
        {
            orig.Invoke(rainWorld);
            // If any registration throws, the hooks after it in this block stay unattached and the
            // error is only logged.
            try
            {
                MachineConnector.SetRegisteredOI("renlenor.reputationcontrol", _options);
                On.ScavengerAI.PlayerRelationship += PlayerRelationshipHK;
                On.ScavengerAI.LikeOfPlayer += SLikeOfPlayerHK;
                On.CreatureCommunities.SetLikeOfPlayer += SetLikeOfPlayerHK;
                On.CreatureCommunities.InfluenceLikeOfPlayer += InfluenceLikeOfPlayerHK;
                On.CreatureCommunities.LikeOfPlayer += GLikeOfPlayerHK;
                On.CreatureCommunities.LoadDefaultCommunityAlignments += CreatureCommunities_LoadDefaultCommunityAlignments;

                Logger.Log(LogLevel.Debug, "mod loaded!");
            }
            catch (Exception ex)
            {
                Logger.LogError(string.Format("mod init failed: {0}", ex));
            }
        }

        private void CreatureCommunities_LoadDefaultCommunityAlignments(On.CreatureCommunities.orig_LoadDefaultCommunityAlignments orig, CreatureCommunities self, SlugcatStats.Name saveStateNumber)
        {
            orig.Invoke(self, saveStateNumber);
            
            // The save-state name is looked up by position in slugcatlist; a name missing from the
            // list gives -1 and leaves the game's defaults untouched.
            int index = Array.IndexOf(_options.slugcatlist, saveStateNumber.value);
            if (index != -1 && _options.InitialReputation[index].Value)
            {
                // Every entry along the second and third dimensions, at the scavenger community's
                // index less one, becomes the slider value divided by 10; a slider at -5 gives
                // -0.5.
                for (int p = 0; p < self.playerOpinions.GetLength(1); p++)
                {
                    for(int q = 0;q< self.playerOpinions.GetLength(2); q++)
                    {
                        self.playerOpinions[CreatureCommunities.CommunityID.Scavengers.Index - 1, p, q] = _options.InitialReputation_value[index].Value / 10f;
                    }
                }
            }
        }

        public CreatureTemplate.Relationship PlayerRelationshipHK(On.ScavengerAI.orig_PlayerRelationship orig, ScavengerAI self, RelationshipTracker.DynamicRelationship dRelation)
        {
            // The original result is computed first; only its type is changed below, and the
            // intensity orig returned is kept.
            CreatureTemplate.Relationship relationship = orig.Invoke(self, dRelation);

            if (_options.EnableFriendlyMod.Value)
            {
                if (relationship.type == CreatureTemplate.Relationship.Type.Antagonizes
                    || relationship.type == CreatureTemplate.Relationship.Type.AgressiveRival
                    || relationship.type == CreatureTemplate.Relationship.Type.Attacks
                    )
                {
                    relationship.type = CreatureTemplate.Relationship.Type.DoesntTrack;
                }
            }
            return relationship;
        }

        public void SetLikeOfPlayerHK(On.CreatureCommunities.orig_SetLikeOfPlayer orig, CreatureCommunities self, CreatureCommunities.CommunityID commID, int region, int playerNumber, float newLike)
        {
            
            // The five community names are parsed on every call and compared to commID; a match
            // whose Friendly or constant option is on drops the update, so the stored like stays
            // as it was. Friendly blocks all five communities, not only scavengers.
            for (int i = 0; i < 5; i++)
            {
                CreatureCommunities.CommunityID targetCommID = (CreatureCommunities.CommunityID)ExtEnumBase.Parse(typeof(CreatureCommunities.CommunityID), _options.creturelist[i], false);
                if (commID == targetCommID)
                {
                    if (_options.EnableFriendlyMod.Value || _options.ConstantReputation[i].Value)
                    {
                        return;
                    }
                }
            }
            orig.Invoke(self, commID, region, playerNumber, newLike);
        }

        private void InfluenceLikeOfPlayerHK(On.CreatureCommunities.orig_InfluenceLikeOfPlayer orig, CreatureCommunities self, CreatureCommunities.CommunityID commID, int region, int playerNumber, float influence, float interRegionBleed, float interCommunityBleed)
        {
            // Same rule as SetLikeOfPlayerHK: influence on a listed community is discarded while
            // Friendly or its constant option is on, so neither bleed value is applied either.
            for (int i = 0; i < 5; i++)
            {
                CreatureCommunities.CommunityID targetCommID = (CreatureCommunities.CommunityID)ExtEnumBase.Parse(typeof(CreatureCommunities.CommunityID), _options.creturelist[i], false);
                if (commID == targetCommID)
                {
                    if (_options.EnableFriendlyMod.Value || _options.ConstantReputation[i].Value)
                    {
                        return;
                    }
                }
            }
            orig.Invoke(self, commID, region, playerNumber, influence, interRegionBleed, interCommunityBleed);
        }
        private float SLikeOfPlayerHK(On.ScavengerAI.orig_LikeOfPlayer orig, ScavengerAI self, RelationshipTracker.DynamicRelationship dRelation)
        {
            float res = orig.Invoke(self, dRelation);
            // Slot 0 belongs to Scavengers, the first name in creturelist; when set, the
            // per-scavenger like becomes the slider value divided by 10, so 7 gives 0.7, whatever
            // orig computed.
            if (_options.ConstantReputation[0].Value)
            {
                res = _options.ConstantReputation_value[0].Value / 10f;
            }
            return res;
        }

        private float GLikeOfPlayerHK(On.CreatureCommunities.orig_LikeOfPlayer orig, CreatureCommunities self, CreatureCommunities.CommunityID commID, int region, int playerNumber)
        {
            float res = orig.Invoke(self, commID, region, playerNumber);
            // Unlike the set and influence hooks, Friendly has no effect here; only a community's
            // own constant option replaces the stored value.
            for (int i = 0; i < 5; i++)
            {
                CreatureCommunities.CommunityID targetCommID = (CreatureCommunities.CommunityID)ExtEnumBase.Parse(typeof(CreatureCommunities.CommunityID), _options.creturelist[i], false);
                if (commID == targetCommID && _options.ConstantReputation[i].Value)
                {
                    return _options.ConstantReputation_value[i].Value / 10f;
                }
            }
            return res;
        }
    }
}
