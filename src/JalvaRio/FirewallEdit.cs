using System;

using NetFwTypeLib;

namespace JalvaRio
{
    public class FirewallEdit
    {
        /// <summary>
        /// Builds an inbound allow rule for any protocol. Nothing is registered until the rule is
        /// added to the policy's rule collection.
        /// </summary>
        private static INetFwRule MakeRule(string name , string install)
        {
            Type objPolicyType = Type.GetTypeFromProgID("HNetCfg.FwPolicy2", false);
            INetFwPolicy2 _policy = (INetFwPolicy2)Activator.CreateInstance(objPolicyType);
            int currentProfiles = _policy.CurrentProfileTypes;

            Type objRuleType = Type.GetTypeFromProgID("HNetCfg.FWRule", false);
            INetFwRule rule = (INetFwRule)Activator.CreateInstance(objRuleType);
            rule.Name = name;
            rule.Description = string.Format("Allow to {0} application.", name);
            rule.ApplicationName = install;
            rule.Protocol = (int)NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_ANY;
            rule.Direction = NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN;
            rule.Enabled = true;
            // Profiles are taken from the profiles active when the rule is built, so the rule
            // covers only those.
            rule.Profiles = currentProfiles;
            rule.Action = NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
            return rule;
        }

        private static bool IsRuleExist(INetFwRule rule)
        {
            Type objPolicyType = Type.GetTypeFromProgID("HNetCfg.FwPolicy2", false);
            INetFwPolicy2 _policy = (INetFwPolicy2)Activator.CreateInstance(objPolicyType);
            INetFwRules _rules = _policy.Rules;

            foreach(INetFwRule r in _rules)
            {
                // Profiles, Enabled and Description are not compared, so a disabled rule or one
                // for other profiles still counts as existing. Name and path comparisons are
                // case-sensitive.
                if (r.Name == rule.Name &&    // rule with same name
                    r.ApplicationName == rule.ApplicationName && // .. app
                    r.Protocol == rule.Protocol &&
                    (r.Direction == rule.Direction &&
                    r.Action == rule.Action))
                    return true;
            }
            return false;
        }

        public static bool IsRuleExist(string name, string install)
        {
            INetFwRule rule = MakeRule(name, install);
            return IsRuleExist(rule);
        }

        public static void SetRule(string name , string install)
        {
            Type objPolicyType = Type.GetTypeFromProgID("HNetCfg.FwPolicy2", false);
            INetFwPolicy2 _policy = (INetFwPolicy2)Activator.CreateInstance(objPolicyType);
            INetFwRules _rules = _policy.Rules;

            INetFwRule _rule = MakeRule(name, install);

            // When a matching rule exists nothing is added, so repeated calls do not create
            // duplicates.
            if (!IsRuleExist(_rule))
                _rules.Add(_rule);
        }
    }
}
