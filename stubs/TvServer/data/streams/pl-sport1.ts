stream pl-sport1
