// Stand-in for the game's hook assembly: for each game method that the plugin hooks, its orig_ delegate,
// its hook delegate and a static event. The game's method runs its hooks newest first, each hook's orig
// being the hooks added before it and, last, the method's own body, as detours do.
using System;

namespace On
{
    internal static class Detour
    {
        /// <summary>Wraps the method's body in each hook, oldest first, so that the newest runs first.</summary>
        internal static TOrig Chain<THook, TOrig>(THook hooks, TOrig body, Func<THook, TOrig, TOrig> wrap) where THook : Delegate
        {
            foreach (THook hook in hooks?.GetInvocationList() ?? new Delegate[0])
            {
                body = wrap(hook, body);
            }
            return body;
        }
    }

    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public static event hook_OnModsInit OnModsInit;
        internal static orig_OnModsInit Run_OnModsInit(orig_OnModsInit body) => Detour.Chain(OnModsInit, body, (hook, orig) => self => hook(orig, self));
    }

    public static class ScavengerAI
    {
        public delegate CreatureTemplate.Relationship orig_PlayerRelationship(global::ScavengerAI self, RelationshipTracker.DynamicRelationship dRelation);
        public delegate CreatureTemplate.Relationship hook_PlayerRelationship(orig_PlayerRelationship orig, global::ScavengerAI self, RelationshipTracker.DynamicRelationship dRelation);
        public static event hook_PlayerRelationship PlayerRelationship;
        internal static orig_PlayerRelationship Run_PlayerRelationship(orig_PlayerRelationship body) => Detour.Chain(PlayerRelationship, body, (hook, orig) => (self, dRelation) => hook(orig, self, dRelation));

        public delegate float orig_LikeOfPlayer(global::ScavengerAI self, RelationshipTracker.DynamicRelationship dRelation);
        public delegate float hook_LikeOfPlayer(orig_LikeOfPlayer orig, global::ScavengerAI self, RelationshipTracker.DynamicRelationship dRelation);
        public static event hook_LikeOfPlayer LikeOfPlayer;
        internal static orig_LikeOfPlayer Run_LikeOfPlayer(orig_LikeOfPlayer body) => Detour.Chain(LikeOfPlayer, body, (hook, orig) => (self, dRelation) => hook(orig, self, dRelation));

        public static class CommunicationModule
        {
            public delegate void orig_EvaluateCommunicationDemand(global::ScavengerAI.CommunicationModule self, Tracker.CreatureRepresentation playerRepresentation);
            public delegate void hook_EvaluateCommunicationDemand(orig_EvaluateCommunicationDemand orig, global::ScavengerAI.CommunicationModule self, Tracker.CreatureRepresentation playerRepresentation);
            public static event hook_EvaluateCommunicationDemand EvaluateCommunicationDemand;
            internal static orig_EvaluateCommunicationDemand Run_EvaluateCommunicationDemand(orig_EvaluateCommunicationDemand body) => Detour.Chain(EvaluateCommunicationDemand, body, (hook, orig) => (self, player) => hook(orig, self, player));
        }
    }

    public static class CreatureCommunities
    {
        public delegate void orig_SetLikeOfPlayer(global::CreatureCommunities self, global::CreatureCommunities.CommunityID commID, int region, int playerNumber, float newLike);
        public delegate void hook_SetLikeOfPlayer(orig_SetLikeOfPlayer orig, global::CreatureCommunities self, global::CreatureCommunities.CommunityID commID, int region, int playerNumber, float newLike);
        public static event hook_SetLikeOfPlayer SetLikeOfPlayer;
        internal static orig_SetLikeOfPlayer Run_SetLikeOfPlayer(orig_SetLikeOfPlayer body) => Detour.Chain(SetLikeOfPlayer, body, (hook, orig) => (self, commID, region, playerNumber, newLike) => hook(orig, self, commID, region, playerNumber, newLike));

        public delegate void orig_InfluenceLikeOfPlayer(global::CreatureCommunities self, global::CreatureCommunities.CommunityID commID, int region, int playerNumber, float influence, float interRegionBleed, float interCommunityBleed);
        public delegate void hook_InfluenceLikeOfPlayer(orig_InfluenceLikeOfPlayer orig, global::CreatureCommunities self, global::CreatureCommunities.CommunityID commID, int region, int playerNumber, float influence, float interRegionBleed, float interCommunityBleed);
        public static event hook_InfluenceLikeOfPlayer InfluenceLikeOfPlayer;
        internal static orig_InfluenceLikeOfPlayer Run_InfluenceLikeOfPlayer(orig_InfluenceLikeOfPlayer body) => Detour.Chain(InfluenceLikeOfPlayer, body, (hook, orig) => (self, commID, region, playerNumber, influence, interRegionBleed, interCommunityBleed) => hook(orig, self, commID, region, playerNumber, influence, interRegionBleed, interCommunityBleed));

        public delegate float orig_LikeOfPlayer(global::CreatureCommunities self, global::CreatureCommunities.CommunityID commID, int region, int playerNumber);
        public delegate float hook_LikeOfPlayer(orig_LikeOfPlayer orig, global::CreatureCommunities self, global::CreatureCommunities.CommunityID commID, int region, int playerNumber);
        public static event hook_LikeOfPlayer LikeOfPlayer;
        internal static orig_LikeOfPlayer Run_LikeOfPlayer(orig_LikeOfPlayer body) => Detour.Chain(LikeOfPlayer, body, (hook, orig) => (self, commID, region, playerNumber) => hook(orig, self, commID, region, playerNumber));

        public delegate void orig_LoadDefaultCommunityAlignments(global::CreatureCommunities self, SlugcatStats.Name saveStateNumber);
        public delegate void hook_LoadDefaultCommunityAlignments(orig_LoadDefaultCommunityAlignments orig, global::CreatureCommunities self, SlugcatStats.Name saveStateNumber);
        public static event hook_LoadDefaultCommunityAlignments LoadDefaultCommunityAlignments;
        internal static orig_LoadDefaultCommunityAlignments Run_LoadDefaultCommunityAlignments(orig_LoadDefaultCommunityAlignments body) => Detour.Chain(LoadDefaultCommunityAlignments, body, (hook, orig) => (self, saveStateNumber) => hook(orig, self, saveStateNumber));
    }
}

namespace IL
{
    /// <summary>The game's IL hooks: the plugin uses none; this only lets <c>using IL;</c> compile.</summary>
    internal static class Unused { }
}
