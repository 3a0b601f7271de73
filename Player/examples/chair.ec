AssetBundle
chair
conchData:ConchData
