AssetBundle
20301:Material
