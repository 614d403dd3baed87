/*
 * Reads the program's configuration from AppCfg.xml beside the executable into one static
 * instance, using XmlSerializer. The instance holds the current product ID and the products, which
 * are looked up by id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Sense.Algorithm.CSP
{
    /// <summary>
    /// 程序配置, 从程序目录下的AppCfg.xml读取一次
    /// </summary>
    public class AppCfg
    {
        /// <summary>
        /// Runs when the class is first used; if the file can't be deserialized, every access to
        /// AppCfg fails with a TypeInitializationException.
        /// </summary>
        public static readonly AppCfg Cfg = Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppCfg.xml"));

        /// <summary>
        /// 当前产品ID
        /// </summary>
        public int setProductID;

        public List<ProductInfo> Products = new List<ProductInfo>();

        public ProductInfo GetProduct(int id)
        {
            // Returns the first product with that id, or null when none matches; later duplicates
            // are never returned.
            return Products.FirstOrDefault(p => p.id == id);
        }

        /// <summary>
        /// 没有配置文件时为空配置
        /// </summary>
        public static AppCfg Load(string path)
        {
            // A missing file gives an empty configuration: no products and setProductID 0.
            if (!File.Exists(path)) return new AppCfg();
            using (FileStream stream = File.OpenRead(path))
            {
                return (AppCfg)new XmlSerializer(typeof(AppCfg)).Deserialize(stream);
            }
        }
    }
}
