AssetBundle
steel:Material
