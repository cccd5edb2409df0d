stream pl-sport2
