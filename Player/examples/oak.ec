AssetBundle
oak:Material
