/*
 * Matches whitelist records against the instances registered in the Archive DB and works out which
 * instance IDs to exclude and which of those may have their report data deleted. GetAllInstances
 * fetches the instance list once, and the other methods take that list as input. The whitelist IDs
 * feed GetExclusionInstanceIds, whose result in turn feeds GetDeletableExclusionInstanceIds. All
 * name comparisons ignore case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReportETLConfigure.Log;
using ReportETLConfigure.DB;
using ReportETLExclusionGenerator.Models;
using ReportETLConfigure.Interfaces;

namespace ReportETLExclusionGenerator.Services
{
    public class InstanceMapper
    {
        public readonly IArchiveAccessor _archiveAccessor;
        
        public InstanceMapper(IArchiveAccessor archiveAccessor)
        {
            _archiveAccessor = archiveAccessor ?? throw new ArgumentNullException(nameof(archiveAccessor));
        }
        
        public List<BomInstanceDATA> GetAllInstances(DateTime startDate, DateTime endDate)
        {
            Logger.Instance.Trace("全インスタンス情報取得開始");
            var instances = _archiveAccessor.GetInstances(startDate, endDate);
            Logger.Instance.Info($"全インスタンス取得完了:{instances.Count} 件");
            return instances;
        }

        public List<int> GetWhitelistInstanceIds(
            List<UserInfoRecord> userInfos,
            List<BomInstanceDATA> allInstances)
        {
            if (userInfos == null)
            {
                throw new ArgumentNullException(nameof(userInfos));
            }

            if (allInstances == null)
            {
                throw new ArgumentNullException(nameof(allInstances));
            }
            
            var whitelistIds = new HashSet<int>();
            
            foreach (var user in userInfos)
            {
                // Matching uses the instance name only: BomInstanceId is trimmed and compared
                // ordinally, ignoring case, with InstanceName, and ComputerName is not consulted,
                // so every instance carrying a whitelisted name is whitelisted. The HashSet keeps
                // each ID once even when several records match it.
                var matchedInstances = allInstances.FindAll(instance =>
                    instance.InstanceName.Equals(user.BomInstanceId.Trim(), StringComparison.OrdinalIgnoreCase));
                
                foreach (var instance in matchedInstances)
                {
                    if (whitelistIds.Add(instance.InstanceId))
                    {
                        Logger.Instance.Trace($"ホワイトリスト:{user.BomInstanceId} -> ID: {instance.InstanceId}");
                    }
                }
            }
            
            Logger.Instance.Info($"ホワイトリストのインスタンス数: {whitelistIds.Count}");
            return new List<int>(whitelistIds);
        }
        
        public List<int> GetExclusionInstanceIds(
            List<UserInfoRecord> userInfos, 
            List<BomInstanceDATA> allInstances)
        {
            var whitelistIds = new HashSet<int>(GetWhitelistInstanceIds(userInfos, allInstances));
            var exclusionIds = new List<int>();
            
            // Exclusion is everything not whitelisted, in the order of allInstances; for example,
            // instances A (1), B (2) and C (3) with a whitelist of "a" give [2, 3]. Null arguments
            // have already thrown in GetWhitelistInstanceIds.
            foreach (var instance in allInstances)
            {
                if (!whitelistIds.Contains(instance.InstanceId))
                {
                    exclusionIds.Add(instance.InstanceId);
                    Logger.Instance.Trace($"除外対象: {instance.InstanceName}@{instance.HostName.Trim()} -> ID: {instance.InstanceId}");
                }
            }
            
            Logger.Instance.Info($"除外対象インスタンス数: {exclusionIds.Count}");
            return exclusionIds;
        }

        public List<int> GetDeletableExclusionInstanceIds(
            List<int> exclusionIds,
            List<BomInstanceDATA> allInstances)
        {
            if (exclusionIds == null) throw new ArgumentNullException(nameof(exclusionIds));
            if (allInstances == null) throw new ArgumentNullException(nameof(allInstances));

            var exclusionSet = new HashSet<int>(exclusionIds);
            var deletableIds = new List<int>();

            var exclusionInstances = allInstances.Where(inst => exclusionSet.Contains(inst.InstanceId)).ToList();
            var groupedByName = exclusionInstances.GroupBy(inst => inst.InstanceName, StringComparer.OrdinalIgnoreCase);

            foreach (var group in groupedByName)
            {
                var duplicates = group.ToList();
                // A name held by exactly one excluded instance is deletable, and names shared by
                // several are skipped with a warning. For example, excluded B (2), b (3) and C (4)
                // give [4], because B and b fall into one group.
                if (duplicates.Count == 1)
                {
                    deletableIds.Add(duplicates[0].InstanceId);
                    Logger.Instance.Trace($"削除可能: {duplicates[0].InstanceName} -> ID: {duplicates[0].InstanceId}");
                }
                else
                {
                    var idList = string.Join(", ", duplicates.Select(m => m.InstanceId));
                    Logger.Instance.Warn($"同名インスタンスが複数存在するため削除スキップ: {group.Key} (IDs: {idList})");
                }
            }

            Logger.Instance.Info($"削除可能インスタンス数: {deletableIds.Count} / 除外対象: {exclusionIds.Count}");
            return deletableIds;
        }
    }
}
