/*
 * Dealer P2P availability and experience ratings. Experience values mirror around NoExperience at
 * 0: -10 and 10 for one engagement, -100 and 100 for many, with mixed success at 5.
 */
namespace Expand.Data.Objects
{
    public enum DealerP2PStatusEnum
    {
        NotApplicable = -100,
        SELNOLIADeclined = -20,
        DealerDeclined = -10,
        Opportunity = 0,
        DealerAvailable = 100
    }

    public enum DealerP2PExperienceEnum
    {
        ManyUnsuccessfulEngagements = -100,
        OneUnsuccessfulEngagement = -10,
        NoExperience = 0,
        MixedSuccessEngagement = 5,
        OneSuccessfulEngagement = 10,
        ManySuccessfulEngagements = 100
    }
}
