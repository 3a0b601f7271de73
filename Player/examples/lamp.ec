AssetBundle
lamp
conchData:ConchData
