/*
 * Query type with no members, for the last successful referral-bonus orchestration.
 */
namespace Bratalor.Central.Cloud.Domain.ReferralBonusOrchestration.Queries;

public class ReferralBonusOrchestrationGetLastSuccessfulQuery
{
}
