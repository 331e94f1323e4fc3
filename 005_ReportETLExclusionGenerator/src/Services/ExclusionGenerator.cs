/*
 * Replaces the ETL exclusion list in the configuration with a given set of instance IDs and saves
 * it. It reads the Transformation section, clears its EBomIns list, adds one BomInstance per ID,
 * sets the section back and saves the configuration. Any step that fails, or any exception after
 * the null check, yields false.
 */
using System;
using System.Collections.Generic;
using ReportETLConfigure;
using ReportETLConfigure.Log;
using ReportETLConfigure.ETL;
using ReportETLConfigure.Interfaces;

namespace ReportETLExclusionGenerator.Services
{
    public class ExclusionGenerator
    {
        private readonly IBomETLConfigure _config;
        
        public ExclusionGenerator(IBomETLConfigure config)
        {
            _config = config ?? throw new ArgumentNullException(nameof(config));
        }
        
        public bool GenerateExclusionConfig(List<int> exclusionInstanceIds)
        {
            // This check sits outside the try block, so a null list throws ArgumentNullException
            // instead of returning false.
            if (exclusionInstanceIds == null)
            {
                Logger.Instance.Error("除外インスタンスIDリストが null です");
                throw new ArgumentNullException(nameof(exclusionInstanceIds));
            }
            
            try
            {
                Logger.Instance.Info($"除外設定生成開始: {exclusionInstanceIds.Count} 件");
                
                if (!_config.TryGetTransformation(out Transformation transformation))
                {
                    Logger.Instance.Error("Transformation の取得に失敗");
                    return false;
                }
                
                // Clearing first makes the result a full replacement, so an empty ID list saves a
                // configuration with no exclusions.
                transformation.EBomIns.Clear();
                
                foreach (var instanceId in exclusionInstanceIds)
                {
                    var instance = CreateBomInstance(instanceId);
                    transformation.EBomIns.Add(instance);
                    Logger.Instance.Info($"除外インスタンス追加: {instanceId}");
                }
                
                Logger.Instance.Info($"除外設定リスト更新完了: {transformation.EBomIns.Count} 件");
                
                if (!_config.TrySetTransformation(transformation))
                {
                    Logger.Instance.Error("Transformation の設定に失敗");
                    return false;
                }
                
                // Saving happens only after TrySetTransformation has accepted the updated section.
                if (!_config.SaveConfiguration())
                {
                    Logger.Instance.Error("設定ファイルの書き込みに失敗");
                    return false;
                }
                
                Logger.Instance.Info("除外設定の書き込み完了");
                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.Exception($"除外設定生成エラー:{ex.Message}");
                return false;
            }
        }
        
        private BomInstance CreateBomInstance(int instanceSetupId)
        {
            // Each entry is an XML element named BomETLConfigure.PTarget whose text is the ID, so
            // ID 42 becomes an element with content "42".
            return new BomInstance(new System.Xml.Linq.XElement(
                BomETLConfigure.PTarget, 
                instanceSetupId.ToString()
            ));
        }
    }
}
