AssetBundle
linen:Material
