AssetBundle
table
conchData:ConchData
