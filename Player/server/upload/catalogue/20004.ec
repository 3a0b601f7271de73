AssetBundle
bed
conchData:ConchData
