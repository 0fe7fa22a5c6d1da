/*
 * Builds a list of notifier objects from a power scheme, one per subgroup, each filled with a
 * notifier for every visible setting of that subgroup.
 */
using System.Collections.Generic;
using System.Linq;
using GarriVel.AlienFusion.Domain;

namespace GarriVel.AlienFusion.Classes.Helpers
{
    public class SubgroupDataWrapperClass
    {
        public List<SubgroupUpdateNotifierClass> Wrap(IPowerScheme scheme)
        {
            var subgroupUpdateNotifierList = new List<SubgroupUpdateNotifierClass>();

            foreach (ISubGroup subGroup in scheme.SubGroups)
            {
                SubgroupUpdateNotifierClass subgroupUpdateNotifier = new SubgroupUpdateNotifierClass(subGroup.Id, subGroup.Name, subGroup.Description);
                foreach (ISetting setting in subGroup.Settings.Where(x => x.Visible))
                {
                    subgroupUpdateNotifier.Add(new SettingUpdateNotifierClass(setting));
                }
                // Subgroups whose settings are all hidden, or that have no settings, are left out
                // of the result.
                if (subgroupUpdateNotifier.Settings.Count > 0)
                {
                    subgroupUpdateNotifierList.Add(subgroupUpdateNotifier);
                }
                
            }
            return subgroupUpdateNotifierList;
        }
    }
}
